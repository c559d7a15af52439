namespace WelriNo.Core.UI.ModuleCatalog
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Web.UI;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.WebControls;
    using WelriNo.Core.UI.ModuleCatalog.Verbs;
    using WelriNo.Process;

    /// <summary>
    /// Encapsulate those properties of the catalog part.
    /// </summary>
    public class ModuleCatalogPart : CatalogPart
    {
        #region Properties

        /// <summary>
        /// Built once per instance on first request and reused after that.
        /// </summary>
        private WebPartDescriptionCollection _descriptions = null;

        #endregion

        /// <summary>
        /// Gets a collection of <see cref="T:System.Web.UI.WebControls.WebParts.WebPartDescription"></see> objects that provide descriptive information about the server controls available for display in the zone.
        /// </summary>
        /// <returns>A collection of <see cref="T:System.Web.UI.WebControls.WebParts.WebPartDescription"></see> objects.</returns>
        public override WebPartDescriptionCollection GetAvailableWebPartDescriptions()
        {
            if (_descriptions == null)
            {
                //load the available web part descriptions
                LoadAvailableWebParts();
            };
            return _descriptions;
        }

        /// <summary>
        /// When overridden in a derived class, returns the <see cref="T:System.Web.UI.WebControls.WebParts.WebPart"></see> control represented by the specified catalog part server control.
        /// </summary>
        /// <param name="description">A <see cref="T:System.Web.UI.WebControls.WebParts.WebPartDescription"></see> object that represents the server control whose <see cref="T:System.Web.UI.WebControls.WebParts.WebPart"></see> representation is being requested.</param>
        /// <returns>
        /// The <see cref="T:System.Web.UI.WebControls.WebParts.WebPart"></see> representation of the specified server control.
        /// </returns>
        public override WebPart GetWebPart(WebPartDescription description)
        {
            if (description == null)
                throw new ArgumentNullException("description");
            // Only descriptions made by this catalog carry a ready-built part; any other
            // description is rejected.
            if (description is ModuleCatalogPartDescription == false)
                throw new ArgumentException("Wrong type");

            // Just return the Part that we added to the description object
            return ((ModuleCatalogPartDescription)description).Part;
        }

        private void LoadAvailableWebParts()
        {
            ArrayList t_availableParts = new ArrayList();

            //get the modules
            foreach (WelriNo.Schema.ModuleSettings t_module in ModuleController.GetModules())
            {
                //check if this is a usercontrol-based module
                Control t_childControl = null;
                // Modules ending in .ascx are user controls loaded from the module folder;
                // anything else is taken as a type name and built by reflection.
                if (t_module.VirtualPath.EndsWith(".ascx"))
                {
                    t_childControl = this.Page.LoadControl(Utils.FolderManager.GetUserControlModuleVirtualPath(t_module));
                }
                else
                {
                    // Type.GetType returns null for a name it cannot resolve, which makes
                    // CreateInstance throw and stops the whole catalog load.
                    Type t_controlClass = Type.GetType(t_module.VirtualPath);
                    t_childControl = (Control)Activator.CreateInstance(t_controlClass);
                };

                //use the name as the control id
                t_childControl.ID = t_module.Name;

                // Without a web part manager no module is listed, so the catalog comes back empty
                // instead of failing.
                if (this.WebPartManager != null)
                {
                    WebPart t_control = this.WebPartManager.CreateWebPart(t_childControl);

                    //set the control title
                    t_control.Title = t_module.Title;
                    t_control.Description = t_module.Description;

                    //create the description entry
                    ModuleCatalogPartDescription t_moduleDescription = new ModuleCatalogPartDescription(t_control);
                    t_availableParts.Add(t_moduleDescription);
                };
            };
            // The collection is assigned even when empty, so a later call does not load the
            // modules again.
            _descriptions = new WebPartDescriptionCollection(t_availableParts);
        }
    }
}
