/*
 * Renders the letters A to Z, plus an optional catch-all item, as links that each post back to
 * this control with their own text as the argument. The page routes that postback to
 * RaisePostBackEvent, which raises LetterClicked carrying the clicked text. Layout and the
 * catch-all item are set through properties kept in ViewState, so they survive postbacks.
 */
namespace WelriNo.Core.Controls
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public class AlphabetList : WebControl, IPostBackEventHandler
    {
        protected override void RenderContents(HtmlTextWriter writer) //render every item inside the control's own tag
        {

            // Character codes 65 through 90 give the 26 upper-case letters 'A' to 'Z'; 91 is
            // excluded by the < test.
            for (int i = 65; i < 91; i++)
            {
                char ch = (char)i;
                this.RenderListButton(ch.ToString(), writer);
                // A separator follows every letter, Z included, so when the catch-all item is
                // shown it is set apart from Z like any other item.
                WriteSeparator(writer);
            }

            if (AddAllItem == true)
            {
                RenderListButton(AllItemsText, writer);
            }

        }

        /// <summary>
        /// The LinkButton is built only to produce markup and is never added to the control tree.
        /// Its click script posts back to this control rather than to the button, with buttonText
        /// as the event argument, which is why clicks arrive at RaisePostBackEvent here.
        /// </summary>
        private void RenderListButton(string buttonText, HtmlTextWriter writer)
        {
            //create the LinkButton object
            LinkButton btn = new LinkButton();
            btn.Text = buttonText;
            btn.Attributes.Add("href", "#");
            //add the click event
            btn.OnClientClick = this.Page.ClientScript.GetPostBackEventReference(this, buttonText);
            //write to the page
            btn.RenderControl(writer);
        }



        private void WriteSeparator(HtmlTextWriter writer)
        {
            if (this.RepeatDirection == RepeatDirection.Horizontal)
                writer.Write("&nbsp;&nbsp;");
            else
                writer.Write("<BR/>");
        }

        /// <summary>
        /// Defaults to true when nothing has been stored in ViewState.
        /// </summary>
        public bool AddAllItem
        {
            get
            {
                bool retValue = true;
                if (ViewState["AddAllItem"] != null)
                    retValue = (bool)ViewState["AddAllItem"];

                return retValue;
            }
            set { ViewState["AddAllItem"] = value; }
        }
         /// <summary>
         /// Text of the catch-all item, which is also the argument its postback carries; it is
         /// "All" unless set.
         /// </summary>
         public string AllItemsText
        {
            get
            {
                string retValue = (string)ViewState["AllItemsText"];
                return (retValue != null) ? retValue : "All";
            }
            set { ViewState["AllItemsText"] = value; }
        }

        public RepeatDirection RepeatDirection
        {
            get
            {
                RepeatDirection retValue = RepeatDirection.Horizontal;;
                if (ViewState["RepeatDirection"] != null)
                    retValue = (RepeatDirection)ViewState["RepeatDirection"];

                return retValue;
                
                
            }
            set { ViewState["RepeatDirection"] = value; }
        }

        public class LetterClickedEventArgs : EventArgs
        {
            private string _item;

            public string Item
            {
                get { return this._item; }
            }

            public LetterClickedEventArgs(string item)
            {
                this._item = item;
            }
        }

        // Declare the class's event
        public event LetterClickedEventHandler LetterClicked;
        public delegate void LetterClickedEventHandler(object sender, LetterClickedEventArgs e);

        /// <summary>
        /// Called by the page for a postback aimed at this control; eventArgument is the clicked
        /// item's text, e.g. "C" or the AllItemsText value.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            OnLetterClicked(new LetterClickedEventArgs(eventArgument));
            
        }


        protected void OnLetterClicked(LetterClickedEventArgs e)
        {
            // Copying the delegate to a local before the null test keeps the check and the call on
            // the same snapshot of subscribers.
            LetterClickedEventHandler handler = LetterClicked;
            if (handler != null) handler(this, e);
        }
    }
}
