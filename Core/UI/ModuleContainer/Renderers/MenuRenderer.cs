/*
 * Renders the menu area of a module container as a row of links, one per verb in the render data.
 * Render writes the area's opening tag, emits each verb separated by a non-breaking space, then
 * ends the tag, and RenderVerb builds each link as an HtmlAnchor. A verb without its own client
 * click handler posts back through the zone, and the zone's delete verb also gets a confirm
 * script.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    public class MenuRenderer : ContainerRenderer
    {
        #region ContainerRenderer Implementation

        public override ContainerAreaNames AreaName
        {
            get
            {
                return ContainerAreaNames.MenuArea;
            }
        }

        public override void Render(HtmlTextWriter writer, ContainerAreaTagType tag)
        {
            WebPartVerbCollection verbs = Data.Verbs;
            // With no verbs nothing is written, not even the area tag.
            if (verbs != null && verbs.Count > 0)
            {
                RenderUtils.RenderAreaTypeTag(writer, tag);
                // The first verb is written before the loop so separators fall only between links:
                // three verbs give link, &nbsp;, link, &nbsp;, link.
                RenderVerb(writer, verbs[0] as ModuleVerb, Data.Part);
                for (int i = 1; i < verbs.Count; i++)
                {
                    writer.Write("&nbsp;");
                    RenderVerb(writer, verbs[i] as ModuleVerb, Data.Part);
                }
                writer.RenderEndTag();
            }
        }

        #endregion

        #region Helper Methods

        protected virtual void RenderVerb(HtmlTextWriter writer, ModuleVerb verb, WebPart part)
        {
            string hyperlink = RenderUtils.VoidPostBackClientHyperlink;
            string hyperlinkScript = verb.ClientClickHandler;
            // A verb with its own client handler keeps the void hyperlink and runs only its
            // script.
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
                // The description is a format string with the part title as {0}: "Closes {0}" with
                // title "News" gives "Closes News".
                description = string.Format(verb.Description, part.Title);
            }

            HtmlAnchor anchor = new HtmlAnchor();
            anchor.InnerText = verb.Text;
            anchor.Title = description;
            anchor.HRef = hyperlink;
            anchor.Attributes.Add("onclick", hyperlinkScript);
            anchor.RenderControl(writer);
        }

        #endregion

    }
}
