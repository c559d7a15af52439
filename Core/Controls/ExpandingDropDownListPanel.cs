namespace WelriNo.Core.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A panel control that contains server controls for rendering an expanding drop-down control.
    /// </summary>
    public class ExpandingDropDownListPanel : Panel, ICallbackEventHandler, INamingContainer
    {
        private List<DropDownList> _dropDownLists = new List<DropDownList>();
        /// <summary>
        /// Starts at one list; the count is kept in control state so that the lists can be rebuilt
        /// on postback.
        /// </summary>
        private int _listCount = 1;

        /// <summary>
        /// Gets the values of the child list that the user has currently selected.
        /// </summary>
        public string[] SelectedValues
        {
            get
            {
                this.EnsureChildControls();
                //the last listcount might not actually have a selection
                List<string> values = new List<string>();
                for (int t_index = 0; t_index < Controls.Count - 1; t_index++)
                {
                    DropDownList list = (DropDownList)Controls[t_index];
                    if (list.SelectedIndex >= 0)
                    {
                        values.Add(list.SelectedValue);
                    }
                }
                return values.ToArray();
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The list count is kept in control state, which is saved and loaded only once registered.
            this.Page.RegisterRequiresControlState(this);
            base.OnInit(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"></see> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            //register the callback
            string t_callbackRef =
                this.Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");

            //create the callback function, one for each panel
            string t_callbackScript = "function CallServer" + this.ClientID + "(arg, context) {" + t_callbackRef + "; }"
                // adds the returned list to the panel whose client ID is the context, unless it is shown already
                + "function ReceiveServerData(rvalue, context) { var t_holder = document.createElement('div'); t_holder.innerHTML = rvalue;"
                + " var t_list = t_holder.getElementsByTagName('select')[0]; if (!document.getElementById(t_list.id)) document.getElementById(context).appendChild(t_list); }";
            // Registered under the panel's own key, so each panel calls back to itself.
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer" + this.ClientID, t_callbackScript, true);

            base.OnLoad(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.PreRender"></see> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            // Binding runs before the first render; on postback the lists keep their items in view
            // state, and lists added by a callback are bound when they are created.
            this.EnsureChildControls();
            //perform the data binding
            if (!this.Page.IsPostBack)
            {
                this.DataBindChildren();
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// Creates the child controls.
        /// </summary>
        protected override void CreateChildControls()
        {
            // Rebuilds as many lists as the restored count, keeping their IDs in the same order as
            // before.
            for (int t_dropCounter = 0; t_dropCounter < _listCount; t_dropCounter++)
            {
                Controls.Add(CreateDropDown(t_dropCounter));
            };
            // the lists that callbacks added are not counted in the control state; the posted form holds them
            for (; this.Page.Request.Form[this.UniqueID + this.IdSeparator + "expandoList" + _listCount] != null; _listCount++)
            {
                DropDownList t_ddl = CreateDropDown(_listCount);
                Controls.Add(t_ddl);
                t_ddl.DataBind();
            };
            ChildControlsCreated = true;
        }

        /// <summary>
        /// Returns the results of a callback event that targets a control.
        /// </summary>
        /// <returns>
        /// The result of the callback.
        /// </returns>
        public string GetCallbackResult()
        {
            StringBuilder t_buffer = new StringBuilder();
            using (System.IO.StringWriter t_sWriter = new System.IO.StringWriter(t_buffer))
            {
                //render the last control in the list
                this.Controls[this.Controls.Count - 1].RenderControl(new HtmlTextWriter(t_sWriter));
            };
            return t_buffer.ToString();
        }

        private DropDownList CreateDropDown(int id)
        {
            DropDownList t_ddl = new DropDownList();
            t_ddl.ID = "expandoList" + id;
            t_ddl.DataSource = new string[] { "blah", "blah" };
            // Bound items are appended, so items already in a list are kept when it is bound
            // again.
            t_ddl.AppendDataBoundItems = true;
            // The list index is passed back to the server, where RaiseCallbackEvent parses it as
            // an integer.
            t_ddl.Attributes.Add("onchange", "CallServer" + this.ClientID + "(" + id + ", '" + this.ClientID + "')");
            return t_ddl;
        }

        /// <summary>
        /// Processes a callback event that targets a control.
        /// </summary>
        /// <param name="eventArgument">A string that represents an event argument to pass to the event handler.</param>
        public void RaiseCallbackEvent(string eventArgument)
        {
            this.EnsureChildControls();
            // Throws when the argument is not an integer.
            int id = int.Parse(eventArgument);
            // a callback does not update the control state, so a change in list id shows that id + 1 lists are shown
            _listCount = Math.Max(_listCount, id + 1);
            //check if it's the last one. we might need to create a new one and return that
            if (id == _listCount - 1)
            {
                //create a new one and add it to the end
                DropDownList t_ddl = CreateDropDown(_listCount);
                //add it to the end
                Controls.Add(t_ddl);
                t_ddl.DataBind();
                _listCount++;
            };
        }

        /// <summary>
        /// Restores any state the page framework previously saved to the view state of the server control.
        /// </summary>
        /// <param name="savedState">An <see cref="T:System.Object"></see> that represents the control state to be restored.</param>
        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                // Without saved state the count stays at its starting value of one.
                _listCount = (int)savedState;
            };
        }

        /// <summary>
        /// Saves any server control state changes that have occurred since the time the page was posted back to the server.
        /// </summary>
        /// <returns>
        /// The number of drop-down lists currently shown.
        /// </returns>
        protected override object SaveControlState()
        {
            return _listCount;
        }
    }
}
