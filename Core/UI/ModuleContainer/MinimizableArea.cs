namespace WelriNo.Core.UI.ModuleContainer
{
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    /// <summary>
    /// Represents a web server panel control that can be minimized.
    /// </summary>
    [ToolboxData("<{0}:MinimizableArea runat=server></{0}:MinimizableArea>")]
    public class MinimizableArea : Panel
    {
        /// <summary>
        /// Gets the state of this area, whether it is minimized or not.
        /// </summary>
        [DefaultValue(false), Category("Appearance"), Description("Indicates whether the area is minimzed.")]
        public bool IsMinimized
        {
            get
            {
                bool t_areaMinimized = false;
                // An unset flag reads as not minimized, matching the default value attribute.
                if (this.ViewState["Minimized"] != null)
                {
                    t_areaMinimized = (bool)this.ViewState["Minimized"];
                };
                return t_areaMinimized;
            }
            set
            {
                this.ViewState["Minimized"] = value;
            }
        }

        /// <summary>
        /// Adds the content of the panel.
        /// </summary>
        /// <param name="writer">An <see cref="T:System.Web.UI.HtmlTextWriter"></see> that represents the output stream to render HTML content on the client.</param>
        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            //calls the inherited method
            base.AddAttributesToRender(writer);
            if (IsMinimized)
            {
                // A minimized area is still rendered and only hidden with display none, so its
                // content stays on the page and can be shown again on the client.
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, "none");
            };
        }
    }
}
