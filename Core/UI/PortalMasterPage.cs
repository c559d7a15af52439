/*
 * Abstract master page that leaves the action, module and container managers for concrete masters
 * to supply, and on load adds the current portal's stylesheet link to the page header.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Security;

using WelriNo.Core.Utils;
namespace WelriNo.Core.UI
{
    public abstract class PortalMasterPage : MasterPage
    {
        #region Public Properties

        public abstract WelriNo.Core.UI.Actions.ActionManager ActionManager
        {
            get;
        }

        public abstract ModuleManager ModuleManager
        {
            get;
        }

        public abstract WelriNo.Core.UI.ModuleContainer.ContainerManager ContainerManager
        {
            get;
        }

        #endregion

        #region Page Implementation

        protected override void OnLoad(EventArgs e)
        {
            HtmlLink stylesheet = new HtmlLink();
            // The href comes from the current portal's stylesheet resource ID; adding it needs
            // Page.Header, so the page must have a server-side head.
            stylesheet.Href = ResourceManager.GetResourceClientHyperlink(_WelriNo.CurrentPortal.StylesheetResourceID);
            stylesheet.Attributes.Add(HtmlTextWriterAttribute.Rel.ToString(), "stylesheet");
            this.Page.Header.Controls.Add(stylesheet);

            // The link is added before base.OnLoad raises Load, so this master's Load handlers
            // already see it.
            base.OnLoad(e);
        }

        #endregion

    }
}
