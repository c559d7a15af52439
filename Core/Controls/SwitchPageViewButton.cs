/*
 * Renders a hyperlink that toggles the page's web part display mode between browse and edit
 * through a postback. The anchor's onclick posts back to this control, the postback handler flips
 * the current WebPartManager's mode, and on the next render the link text is chosen from the mode
 * then in force. Both link texts are kept in view state with fixed fallbacks.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using System.ComponentModel;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.Design;
using WelriNo.Core.Utils;
using WelriNo.Core.Controls.Design;

namespace WelriNo.Core.Controls
{
    #region Switch view state button

    /// <summary>
    /// Switch page view state button.
    /// </summary>
    [ToolboxData("<{0}:SwitchPageViewButton runat=server></{0}:SwitchPageViewButton>")]
    [Designer(typeof(SwitchPageViewButtonDesigner))]
    [System.ComponentModel.DefaultProperty("ViewPageText")]
    public class SwitchPageViewButton : WebControl, IPostBackEventHandler
    {
        /// <summary>
        /// Text of link that is displayed when page is in view state.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("View this page")]
        [Bindable(true)]
        public string ViewPageText
        {
            get
            {
                // A null entry means the text was never set, so the default is returned; an empty
                // string set explicitly is kept as is.
                string text = (string)ViewState["ViewPageText"];
                return text == null ? "View this page" : text;
            }
            set
            {
                ViewState["ViewPageText"] = value;
            }
        }

        /// <summary>
        /// Text of link that is displayed when page is in edit state.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("Edit this page")]
        [Bindable(true)]
        public string ChangePageText
        {
            get
            {
                string text = (string)ViewState["ChangePageText"];
                return text == null ? "Edit this page" : text;
            }
            set
            {
                ViewState["ChangePageText"] = value;
            }
        }

        /// <summary>
        /// Specifies the HTML tag to render.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.A; }
        }

        /// <summary>
        /// Reads the mode from the page's WebPartManager at run time; in the designer the manager
        /// is not consulted and browse mode is assumed, so the edit text shows.
        /// </summary>
        private WebPartDisplayMode CurrentDisplayMode
        {
            get
            {
                WebPartDisplayMode mode = WebPartManager.BrowseDisplayMode;

                if (!this.DesignMode)
                { 
                    WebPartManager wpm = WebPartManager.GetCurrentWebPartManager(this.Page);
                    mode = wpm.DisplayMode;
                }

                return mode;
            }
        }
        #region AddAttributesToRender
        /// <summary>
        /// Registers postback event.
        /// </summary>
        /// <param name="writer"></param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // Only the control style, the href and the onclick script are written; the "#" href
            // makes the element a link while the onclick script performs the postback.
            ControlStyle.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
            // The postback argument is null because the handler toggles on the current mode and
            // never reads it.
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, Page.ClientScript.GetPostBackEventReference(this, null));
        }
        #endregion

        #region RenderContents
        /// <summary>
        /// Provides the object with an opportunity to render its content.
        /// </summary>
        /// <param name="writer">String that receives content.</param>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            // The text names the mode a click leads to: while browsing the edit text shows, and in
            // any other mode the view text shows.
            if (CurrentDisplayMode == WebPartManager.BrowseDisplayMode)
            {
                writer.Write(ChangePageText);
            }
            else
            {
		writer.Write(ViewPageText);
            }
        }
        #endregion

        #region Event Handling
        #region RaisePostBackEvent
        /// <summary>
        /// Raises state switching event.
        /// </summary>
        /// <param name="eventArgument"></param>
        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            WebPartManager manager = WebPartManager.GetCurrentWebPartManager(Page);

            // Any mode other than browse, such as design or catalog, goes back to browse, so a
            // click only ever sets edit or browse.
            if (manager.DisplayMode == WebPartManager.BrowseDisplayMode)
            {
                manager.DisplayMode = WebPartManager.EditDisplayMode;
            }
            else
            {
                manager.DisplayMode = WebPartManager.BrowseDisplayMode;
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
