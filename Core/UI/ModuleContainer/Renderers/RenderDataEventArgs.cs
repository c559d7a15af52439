/*
 * Event arguments carrying one RenderData value, supplied either to the constructor or later
 * through the settable Data property.
 */
using System;

namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    public class RenderDataEventArgs : EventArgs
    {
        private RenderData _data;

        public RenderDataEventArgs() { }

        public RenderDataEventArgs(RenderData data)
        {
            _data = data;
        }

        public RenderData Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }
    }
}
