/*
 * Extends a web part description with a reference to the web part it was built from; the
 * constructor stores it and Part can later replace it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleCatalog
{
    public class ModuleCatalogPartDescription : WebPartDescription
    {
        private WebPart _part;

        public WebPart Part
        {
            get
            {
                return this._part;
            }
            set
            {
                this._part = value;
            }
        }

        public ModuleCatalogPartDescription(WebPart part) : base(part)
        {
            _part = part;
        }
    }
}
