using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
#if !NO_WEB_CONTROLS
    /// <devdoc> 
    /// The purpose of this class is to ensure that the popup menu is created
    /// with default aseter and postioning information.
    /// </devdoc>
    internal sealed class PopupMenuStyle : Style
    {
        public PopupMenuStyle() { }

        public PopupMenuStyle(StateBag stateBag) : base(stateBag) { }

        /// <devdoc>
        ///    <para>
        ///       Internal method used for the rendering of individual style attributes on the 
        ///       on the style object in browsers supporting Cascading Style Sheets (CSS).
        ///    </para>
        /// </devdoc>
        protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver)
        {
            // set the base style attributes.
            base.FillStyleAttributes(attributes, urlResolver);

            // ensure that the popup menu will have relative postioning to prevent 
            // explorer from always renderening it in the top/left corner of the page.
            attributes.Add(HtmlTextWriterStyle.Position,   "absolute");

            // ensure that the popup menu doesn't inherit a larger line-height and
            // inherit the defaults which provide for a uniform height throughout
            // all browsers and OS's.
            attributes.Add("line-height",                  "18px");

            // ensure that the popup menu's Z-Index value is at least 100 so that
            // it appears above all other controls on the page.
            attributes.Add(HtmlTextWriterStyle.ZIndex,     "100");

            // ensure that when initially produced by the server, the popup will
            // be hidden so that it is not visible on initial page load.
            attributes.Add(HtmlTextWriterStyle.Visibility, "hidden");
        }
    }

    /// <devdoc> 
    /// The purpose of this class is to ensure that the popup menu's anchor tag is
    /// created with the neccessary style properties.
    /// </devdoc>
    internal sealed class PopupMenuAnchorStyle : Style
    {
        public PopupMenuAnchorStyle() { }

        public PopupMenuAnchorStyle(StateBag stateBag) : base(stateBag) { }

        /// <devdoc>
        ///    <para>
        ///       Internal method used for the rendering of individual style attributes on the 
        ///       on the style object in browsers supporting Cascading Style Sheets (CSS).
        ///    </para>
        /// </devdoc>
        protected override void FillStyleAttributes(CssStyleCollection attributes, IUrlResolutionService urlResolver)
        {
            // set the base style attributes.
            base.FillStyleAttributes(attributes, urlResolver);

            attributes.Add(HtmlTextWriterStyle.PaddingLeft,   "6px");
            attributes.Add(HtmlTextWriterStyle.TextDecoration,  "none");
            attributes.Add(HtmlTextWriterStyle.Display,      "block");
         }
    }
    #endif
}
