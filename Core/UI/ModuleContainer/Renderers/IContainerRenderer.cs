using System.Web.UI;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    /// <summary>
    /// Renderer for one area of a module container; data is set before rendering.
    /// </summary>
    public interface IContainerRenderer
    {
        /// <summary>
        /// Specifies which <see cref="ContainerAreaData" /> should be passed to
        /// this instance of IContainerRenderer.
        /// </summary>
        ContainerAreaNames AreaName { get;}
        /// <summary>
        /// Performs rendering of this instance of Container Renderer.
        /// </summary>
        /// <param name="writer">
        /// <see cref="HtmlTextWriter"/> object used for rendering.
        /// </param>
        void Render(HtmlTextWriter writer, ContainerAreaTagType tag);
        /// <summary>
        /// Performs any emit prerender emit processes.
        /// </summary>
        /// <param name="page"></param>
        void PerformPreRender(Page page);
        /// <summary>
        /// Sets <see cref="RenderData">data</see> specific for 
        /// Part that is about to be rendered.
        /// </summary>
        /// <param name="data">Instance of <see cref="RenderData"/> data structure.</param>
        void SetRenderData(RenderData data);
    }
}
