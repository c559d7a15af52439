/*
 * Base for container user controls that wrap a web part with menu, title, body and minimizable
 * areas supplied by each derived container. ContainerManager hands it settings and chrome type
 * through the internal setters and assigns Part before calling PerformPreRender, which passes the
 * page on to the title, body and menu areas in that order. The border and title flags combine the
 * chrome type with the portal's display mode.
 */
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using WelriNo.Core.UI.ModuleContainer.Renderers;
using WelriNo.Schema;

namespace WelriNo.Core.UI.ModuleContainer
{
    public abstract class Container : UserControl
    {
        #region Fields
        private WebPart _part;
        private PartChromeType _chromeType;
        private ContainerSettings _settings = null;
        #endregion

        #region Properties
        public abstract ContainerArea MenuArea
        {
            get;
        }

        public abstract ContainerArea TitleArea
        {
            get;
        }

        public abstract ContainerArea BodyArea
        {
            get;
        }

        public abstract MinimizableArea MinimizableArea
        {
            get;
        }

        public PartChromeType ChromeType
        {
            get { return _chromeType; }
        }

        public ContainerSettings Settings
        {
            get { return _settings; }
        }

        public bool RenderBorder
        {
            get
            {
                // True for BorderOnly, Default or TitleAndBorder chrome, and always outside browse
                // mode; for example, TitleOnly while browsing gives false, but the same part in
                // edit mode gives true.
                return (!(((_chromeType != PartChromeType.BorderOnly) 
                            && (_chromeType != PartChromeType.Default)) 
                            && (_chromeType != PartChromeType.TitleAndBorder))) 
                            || CurrentDisplayMode != WebPartManager.BrowseDisplayMode;
            }
        }

        public bool RenderTitle
        {
            get
            {
                // True for TitleOnly, TitleAndBorder or Default chrome, and in any mode other than
                // browse; BorderOnly or None while browsing gives false.
                return (!(((_chromeType != PartChromeType.TitleOnly) 
                            && (_chromeType != PartChromeType.TitleAndBorder)) 
                            && (_chromeType != PartChromeType.Default)))
                            || CurrentDisplayMode != WebPartManager.BrowseDisplayMode;
            }
        }

        private WebPartDisplayMode CurrentDisplayMode
        {
            get
            {
                // Needs Part set and its zone's page to be a PortalPage; the mode comes from the
                // portal's module manager, not from the WebPartManager.
                PortalPage page = (PortalPage)_part.Zone.Page;
                return page.Skin.Portal.ModuleManager.DisplayMode;
            }
        }

        public WebPart Part
        {
            get { return _part; }
            set { _part = value; }
        }
        #endregion

        #region Methods

        #region Public methods

        public virtual void PerformPreRender(System.Web.UI.Page page)
        {
            TitleArea.PerformPreRender(page);
            BodyArea.PerformPreRender(page);
            MenuArea.PerformPreRender(page);
        }

        #endregion

        #region Internal methods

        internal void SetChromeType(PartChromeType type)
        {
            _chromeType = type;
        }

        internal void SetContainerSettings(ContainerSettings settings)
        {
            _settings = settings;
        }

        #endregion

        #endregion
    }
}
