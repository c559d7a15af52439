/*
 * Renders a module container's menu area as a chevron image that shows a popup list of verb links
 * on mouse-over. PerformPreRender registers the embedded popup menu script and adds header style
 * rules built from the container area's styles merged with hard-coded defaults. Render joins the
 * HTML of each verb's link into one string, registers it as a startup JavaScript variable named
 * after the part ID, and writes an img element whose mouse handlers call showmenu and
 * delayhidemenu with that variable. GetVerbLinkHtml chooses the href and onclick the same way
 * MenuRenderer.RenderVerb does.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    public class PopupMenuRenderer : ContainerRenderer
    {
        #region Public Properties

        /// <summary>
        /// The base getter builds a new Style on each call, so changing the result does not affect
        /// later calls.
        /// </summary>
        public virtual Style DefaultMenuStyle
        {
            get
            {
                Style style = new Style();
                style.BackColor = Color.White;
                style.BorderColor = Color.Black;
                style.BorderStyle = BorderStyle.Solid;
                style.BorderWidth = new Unit(1, UnitType.Pixel);
                style.ForeColor = Color.Black;
                return style;
            }
        }

        public virtual Style DefaultMenuItemStyle
        {
            get
            {
                Style style = new Style();
                style.BackColor = Color.LightBlue;
                style.BorderStyle = BorderStyle.None;
                style.ForeColor = Color.White;
                style.Font.Name = "Verdana";
                style.Font.Size = new FontUnit(10, UnitType.Pixel);
                return style;
            }
        }

        public virtual Style DefaultMenuItemHoverStyle
        {
            get
            {
                Style style = new Style();
                style.BackColor = Color.DarkBlue;
                style.BorderStyle = BorderStyle.None;
                style.ForeColor = Color.White;
                style.Font.Name = "Verdana";
                style.Font.Size = new FontUnit(10, UnitType.Pixel);
                return style;
            }
        }

        #endregion

        #region ContainerRenderer Implementation

        public override ContainerAreaNames AreaName
        {
            get
            {
                return ContainerAreaNames.MenuArea;
            }
        }

        /// <summary>
        /// Source of the per-container menu styles read in PerformPreRender; set only by the
        /// constructor.
        /// </summary>
        private MenuContainerArea _containerArea = null;

        public PopupMenuRenderer(MenuContainerArea containerArea)
        {
            _containerArea = containerArea;
        }

        public override void PerformPreRender(Page page)
        {
            if (!page.ClientScript.IsClientScriptIncludeRegistered(typeof(PopupMenuRenderer), "WelriNo.Core.UI.ModuleContainer.PopitMenu.js"))
            {
                // register script resource
                page.ClientScript.RegisterClientScriptResource(typeof(PopupMenuRenderer), "WelriNo.Core.UI.ModuleContainer.PopitMenu.js");

                // register popup menu styles
                PopupMenuStyle popupMenuStyle = new PopupMenuStyle();
                // MergeWith copies only properties not already set, so the area's style wins and
                // defaults fill the rest: if the area sets only BackColor, border and ForeColor
                // come from DefaultMenuStyle.
                popupMenuStyle.MergeWith(_containerArea.MenuStyle);
                popupMenuStyle.MergeWith(DefaultMenuStyle);

                PopupMenuAnchorStyle popupMenuItemStyle = new PopupMenuAnchorStyle();
                // Width is set before merging, so neither the area style nor the default can
                // change the 100% item width.
                popupMenuItemStyle.Width = new Unit(100, UnitType.Percentage);
                popupMenuItemStyle.MergeWith(_containerArea.MenuItemStyle);
                popupMenuItemStyle.MergeWith(DefaultMenuItemStyle);

                PopupMenuAnchorStyle popupMenuItemHoverStyle = new PopupMenuAnchorStyle();
                popupMenuItemHoverStyle.Width = new Unit(100, UnitType.Percentage);
                popupMenuItemHoverStyle.MergeWith(_containerArea.MenuItemHoverStyle);
                popupMenuItemHoverStyle.MergeWith(DefaultMenuItemHoverStyle);

                page.Header.StyleSheet.CreateStyleRule(popupMenuItemHoverStyle, page, "#popitmenu a:hover");
                page.Header.StyleSheet.CreateStyleRule(popupMenuItemStyle, page, "#popitmenu a");
                page.Header.StyleSheet.CreateStyleRule(popupMenuStyle, page, "#popitmenu");
            }
        }

        public override void Render(HtmlTextWriter writer, ContainerAreaTagType tag)
        {
            WebPartVerbCollection verbs = Data.Verbs;
            // With no verbs no script is registered and no image is written.
            if (verbs != null && verbs.Count > 0)
            {
                StringBuilder popitemenu = new StringBuilder(GetVerbLinkHtml((ModuleVerb)verbs[0], Data.Part));
                for (int i = 1; i < verbs.Count; i++)
                {
                    popitemenu.Append(GetVerbLinkHtml((ModuleVerb)verbs[i], Data.Part));
                }
                // The joined links are JavaScript-string encoded inside single quotes; for part ID
                // "m1" this declares var Popupm1 = '...';.
                string script = "var Popup" + Data.Part.ID + " = '" + HttpUtility.JavaScriptStringEncode(popitemenu.ToString()) + "';";
                // The key is Popup plus the part ID, so a second registration for the same part on
                // one page is ignored by ClientScriptManager.
                Data.Part.Page.ClientScript.RegisterStartupScript(typeof(PopupMenuRenderer), "Popup" + Data.Part.ID, script, true);

                // The handler passes the variable itself, not a quoted name, so showmenu receives
                // the HTML declared by the startup script.
                writer.AddAttribute("onMouseover", string.Format("showmenu(event,{0});", "Popup" + Data.Part.ID));
                writer.AddAttribute("onMouseout", "delayhidemenu();");
                // Attributes added before RenderBeginTag attach to the img; the tag argument is
                // not used by this renderer.
                writer.AddAttribute(HtmlTextWriterAttribute.Src, Data.Page.ClientScript.GetWebResourceUrl(typeof(PopupMenuRenderer), "WelriNo.Core.UI.ModuleContainer.ChevronDown.gif"));
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
        }

        #endregion

        #region Helper Methods

        protected virtual string GetVerbLinkHtml(ModuleVerb verb, WebPart part)
        {
            string hyperlink = RenderUtils.VoidPostBackClientHyperlink;
            string hyperlinkScript = verb.ClientClickHandler;
            // Without a client handler the link posts back through the zone, and the zone's delete
            // verb additionally gets the confirm script.
            if (string.IsNullOrEmpty(hyperlinkScript))
            {
                hyperlink = RenderUtils.GetZonePostBackClientHyperlink(part, verb);
                if (verb == part.Zone.DeleteVerb)
                {
                    hyperlinkScript = RenderUtils.GetConfirmScript(part);
                }
            }

            string description = verb.Text;
            if (!string.IsNullOrEmpty(verb.Description))
            {
                description = string.Format(verb.Description, part.Title);
            }
            // The markup is a raw string, so href, onclick and title are attribute-encoded and the
            // link text HTML-encoded here.
            return string.Format("<A href=\"{0}\" onclick=\"{1}\" title=\"{2}\">{3}</A>",
                HttpUtility.HtmlAttributeEncode(hyperlink),
                HttpUtility.HtmlAttributeEncode(hyperlinkScript),
                HttpUtility.HtmlAttributeEncode(description),
                HttpUtility.HtmlEncode(verb.Text));

        }

        #endregion

    }
}
