/*
 * Renders a catalog part as a caption followed by a fixed-width drop-down of its available web
 * parts, showing titles with part IDs as the values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleCatalog
{
    public class ModuleCatalogChrome : CatalogPartChrome
    {
        public ModuleCatalogChrome(CatalogZoneBase zone) : base(zone)
        {
            // Only a ModuleCatalogZone is accepted, which the cast in RenderCatalogPart relies on.
            if (!(zone is ModuleCatalogZone))
            {
                throw new ApplicationException();
            }
        }

        public override void RenderCatalogPart(HtmlTextWriter writer, CatalogPart catalogPart)
        {
            WebPartDescriptionCollection partCollection = 
                catalogPart.GetAvailableWebPartDescriptions();

            DropDownList ddl = new DropDownList();
            ddl.Width = new Unit(150, UnitType.Pixel);
            // The zone decides the drop-down's ID; the list is rendered directly, not added to the
            // control tree.
            ddl.ID = ((ModuleCatalogZone)Zone).ModuleSelectorControlID;

            foreach (WebPartDescription wpDesc in partCollection)
            {
                ddl.Items.Add(new ListItem(wpDesc.Title, wpDesc.ID));
            }

            writer.Write("Select a module:");
            ddl.RenderControl(writer);
        }
    }
}
