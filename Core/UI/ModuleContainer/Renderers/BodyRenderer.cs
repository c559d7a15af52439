/*
 * Renders a container's body area by writing the web part itself; no area tag is opened and the
 * tag argument is not used.
 */
using System.Web.UI;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    public class BodyRenderer : ContainerRenderer
    {
        #region Properties
        public override ContainerAreaNames AreaName
        {
            get { return ContainerAreaNames.BodyArea; }
        }
        #endregion

        #region Methods
        public override void Render(HtmlTextWriter writer, ContainerAreaTagType tag)
        {
            Data.Part.RenderControl(writer);
        }
        #endregion
    }
}
