/*
 * Event data that pairs a container renderer with a settable Cancel flag; the renderer can be
 * supplied at construction or assigned later.
 */
using System;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    /// <summary>
    /// Carries the renderer involved in a render event; it may be null.
    /// </summary>
    public class RendererEventArgs : EventArgs
    {
        #region Fields
        private IContainerRenderer _renderer = null;
        #endregion

        #region Constructor
        /// <summary>
        /// Chains to the other constructor with null, so there is no renderer until Renderer is
        /// set.
        /// </summary>
        public RendererEventArgs() : this(null) { }

        public RendererEventArgs(IContainerRenderer renderer)
        {
            _renderer = renderer;
        }
        #endregion

        #region Properties
        public IContainerRenderer Renderer
        {
            get { return _renderer; }
            set { _renderer = value; }
        }

        /// <summary>
        /// Read-only view of the same field as Renderer, so assigning Renderer also changes what
        /// this returns.
        /// </summary>
        public IContainerRenderer ContainerRenderer
        {
            get { return _renderer; }
        }

        /// <summary>
        /// Starts as false; a handler can set it to true.
        /// </summary>
        public bool Cancel { get; set; }
        #endregion
    }
}
