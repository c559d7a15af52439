using System;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    /// <summary>
    /// Carries the render data of the part about to be drawn.
    /// </summary>
    public class RenderDataEventArgs : EventArgs
    {
        public RenderData Data { get; private set; }

        public RenderDataEventArgs(RenderData data)
        {
            Data = data;
        }
    }

    /// <summary>
    /// Lets a handler cancel use of the given renderer by setting Cancel.
    /// </summary>
    public class RendererEventArgs : EventArgs
    {
        public IContainerRenderer ContainerRenderer { get; private set; }

        public bool Cancel { get; set; }

        public RendererEventArgs(IContainerRenderer renderer)
        {
            ContainerRenderer = renderer;
        }
    }

    public delegate void RenderDataEventHandler(object sender, RenderDataEventArgs e);
    public delegate void RenderEventHandler(object sender, RendererEventArgs e);

}
