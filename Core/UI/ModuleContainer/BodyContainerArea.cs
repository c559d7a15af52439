namespace WelriNo.Core.UI.ModuleContainer
{
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls.WebParts;
    using WelriNo.Core.UI.ModuleContainer.Renderers;

    /// <summary>
    /// Represents the body.
    /// </summary>
    [ToolboxData("<{0}:BodyContainerArea runat=server></{0}:BodyContainerArea>")]
    public class BodyContainerArea : ContainerArea
    {
        /// <summary>
        /// Gets the area name. That is, the name of the container area.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ContainerAreaNames AreaName
        {
            // The fixed area name lets the shared container code pick out this area as the body
            // and route its rendering accordingly.
            get { return ContainerAreaNames.BodyArea; }
        }

        /// <summary>
        /// Gets the default renderer.
        /// </summary>
        protected override IContainerRenderer DefaultRenderer
        {
            // A fresh renderer is built on each read, so no renderer state carries over between
            // requests.
            get { return new BodyRenderer(); }
        }
    }
}
