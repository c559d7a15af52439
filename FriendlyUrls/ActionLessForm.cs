/*
 * Renders a server form tag with no action attribute, so the browser posts back to its current
 * address. Name and method are written first, then the remaining attributes, then the client ID.
 */
using System.Web.UI.HtmlControls;
using System.Web.UI;

namespace WelriNo.FriendlyUrls
{
    public class ActionLessForm : HtmlForm
    {
        protected override void RenderAttributes(HtmlTextWriter writer)
        {
            writer.WriteAttribute("name", Name);
            // Removed once written, so the Attributes.Render call below cannot emit name a second
            // time.
            this.Attributes.Remove("name");

            writer.WriteAttribute("method", Method);
            this.Attributes.Remove("method");

            // Removed before the rest are written, so no action reaches the page.
            this.Attributes.Remove("action");

            this.Attributes.Render(writer);

            if (ID != null) writer.WriteAttribute("id", this.ClientID);
        }
    }
}
