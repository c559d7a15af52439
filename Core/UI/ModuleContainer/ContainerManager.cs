/*
 * Non-visual control that pairs each open, visible web part on the page with a container user
 * control. During init it registers the container script and hooks the page's WebPartManager. On
 * load and on part addition it loads a container for the current container settings, and on
 * deletion it drops the entry. On pre-render it binds each container to its part, resolves the
 * chrome type and pre-renders the container's areas. Containers are keyed by web part ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WelriNo.Core.UI.ModuleContainer.Design;
using WelriNo.Core.Utils;

namespace WelriNo.Core.UI.ModuleContainer
{
    [Designer(typeof(ContainerManagerDesigner))]
    [Bindable(BindableSupport.No)]
    [NonVisualControl]
    public class ContainerManager : Control
    {
        #region Fields
        private Dictionary<string, Container> _containers = null;
        #endregion

        #region Constructor
        public ContainerManager()
        {
        }
        #endregion

        #region Properties
        public Dictionary<string, Container> Containers
        {
            get
            {
                // Created on first access, so handlers can use the property before any container
                // is added.
                if (_containers == null)
                {
                    _containers = new Dictionary<string, Container>();
                }

                return _containers;
            }
        }
        #endregion

        #region Event Handling

        #region OnInit
        protected override void OnInit(EventArgs e)
        {
            // The script is an embedded resource of this assembly, referenced by its manifest
            // name.
            this.Page.ClientScript.RegisterClientScriptResource(typeof(ContainerManager), "WelriNo.Core.UI.ModuleContainer.Containers.js");
            WebPartManager manager = WebPartManager.GetCurrentWebPartManager(Page);

            // Without a WebPartManager on the page no handlers are hooked and no containers are
            // ever created.
            if (manager != null)
            {
                manager.Load += new EventHandler(WebPartManager_Load);
                manager.PreRender += new EventHandler(WebPartManager_PreRender);
                manager.WebPartAdded += new WebPartEventHandler(WebPartManager_WebPartAdded);
                manager.WebPartDeleted += new WebPartEventHandler(WebPartManager_WebPartDeleted);
            }

            base.OnInit(e);
        }
        #endregion

        #region WebPartManager_WebPartDeleted
        private void WebPartManager_WebPartDeleted(object sender, WebPartEventArgs e)
        {
            // Remove does nothing when the part had no container, for example one that was closed
            // or hidden at load.
            Containers.Remove(e.WebPart.ID);
        }
        #endregion

        #region WebPartManager_WebPartAdded
        private void WebPartManager_WebPartAdded(object sender, WebPartEventArgs e)
        {
            // As on load, a part gets a container only when a current container setting exists.
            if (_WelriNo.CurrentContainer != null)
            {
                AddContainerForWebPart(e.WebPart);
            }
        }
        #endregion

        #region AddContainerForWebPart
        private void AddContainerForWebPart(WebPart part)
        {
            Schema.ContainerSettings settings = _WelriNo.CurrentContainer;
            // The control is loaded from the virtual path derived from the settings and receives
            // those settings before being stored; Add throws when a container for the same part ID
            // is already stored.
            Container container = (Container)Page.LoadControl(FolderManager.GetContainerVirtualPath(settings));
            container.SetContainerSettings(settings);
            Containers.Add(part.ID, container);
        }
        #endregion

        #region WebPartManager_Load
        private void WebPartManager_Load(object sender, EventArgs e)
        {
            if (_WelriNo.CurrentContainer != null)
            {
                foreach (WebPart part in ((WebPartManager)sender).WebParts)
                {
                    // Closed or hidden parts get no container.
                    if (!(part.IsClosed || !part.Visible))
                    {
                        AddContainerForWebPart(part);
                    }
                }
            }
         }
        #endregion

        #region WebPartManager_PreRender
        private void WebPartManager_PreRender(object sender, EventArgs e)
        {
            foreach (KeyValuePair<string, Container> pair in Containers)
            {
                // Looks the part up by the stored ID; only parts still open and visible are bound
                // and pre-rendered, so other containers stay idle.
                WebPart part = ((WebPartManager)sender).WebParts[pair.Key];

                System.Diagnostics.Debug.Assert(part.Zone != null, "Part zone can't be null, prevent load.");

                if (!(part.IsClosed || !part.Visible))
                {
                    Container container = pair.Value;
                    container.Part = part;
                    container.SetChromeType(GetEffectiveChromeType(part));
                    container.PerformPreRender(Page);
                }
            }
        }

        private PartChromeType GetEffectiveChromeType(WebPart part)
        {
            PartChromeType type = part.ChromeType;

            // A part left at Default takes its zone's chrome type; for example, a Default part in
            // a TitleOnly zone yields TitleOnly. The zone may itself be Default, which Container
            // treats as showing both title and border.
            if (type == PartChromeType.Default)
            {
                type = part.Zone.PartChromeType;
            }

            return type;
        }
        #endregion

        #endregion
    }
}
