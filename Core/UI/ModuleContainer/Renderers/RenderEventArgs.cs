/*
 * Declares delegate signatures for render handlers that take a sender and event arguments.
 */
using System;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    public delegate void RenderDataEventHandler(object sender, RenderDataEventArgs e);
    public delegate void RenderEventHandler(object sender, RendererEventArgs e);

}
