namespace WelriNo.Core.UI.Actions
{
    using System;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// A placeholder control for rendering <see cref="ActionPanelControl"/> controls.
    /// </summary>
    public class GenericActionPanel : ActionPanelControl
    {
        #region Properties

        /// <summary>
        /// Gets the child control.
        /// </summary>
        public Control ChildControl
        {
            // Set in the Constructor
            get { return _childControl; }
        }
        private Control _childControl = null;
        private IActionPanel _childActionPanel = null;

        /// <summary>
        /// Gets or sets the the server control identifier for this server control. Typically, this value is used to provide the ability to reference a server control programmatically.
        /// </summary>
        /// <returns>The ID of the control.</returns>
        public override string ID
        {
            // The ID lives on the wrapped child, so reading it before the constructor has set a
            // child would fail.
            get { return _childControl.ID; }
            set
            {
                _childControl.ID = value;
                // The wrapper takes a prefixed ID so it never clashes with the child's ID inside
                // the same naming container.
                base.ID = "gap" + value;
            }
        }

        /// <summary>
        /// Gets the name of the panel.
        /// </summary>
        public override string PanelName
        {
            // A child that is not an action panel gives an empty name.
            get { return _childActionPanel != null ? _childActionPanel.PanelName : String.Empty; }
        }

        #endregion

        internal GenericActionPanel(Control control)
        {
            _childControl = control;
            _childActionPanel = control as IActionPanel;
        }

        /// <summary>
        /// Syncs the controls with the current state of the business object.
        /// </summary>
        public override void SyncChanges()
        {
            if (_childActionPanel != null)
            {
                _childActionPanel.SyncChanges();
            };
        }

        /// <summary>
        /// Applies any changes the user made in the action panel.
        /// </summary>
        public override bool ApplyChanges()
        {
            // A child that is not an action panel has nothing to apply, so it counts as success.
            return _childActionPanel != null ? _childActionPanel.ApplyChanges() : true;
        }

        /// <summary>
        /// Called by the ASP.NET page framework to notify server controls that use composition-based implementation to create any child controls they contain in preparation for posting back or rendering.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Add(_childControl);
            // Marked as created so the framework does not call this again and add the child a
            // second time.
            this.ChildControlsCreated = true;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Init"></see> event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.EventArgs"></see> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            // The child is added during Init so it takes part in view state and postback handling
            // from the start.
            this.EnsureChildControls();
            base.OnInit(e);
        }

        /// <summary>
        /// Sends server control content to a provided <see cref="T:System.Web.UI.HtmlTextWriter"></see> object, which writes the content to be rendered on the client.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Web.UI.HtmlTextWriter"></see> object that receives the server control content.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Only the contents are rendered, so no wrapper tag of this control appears around the
            // child.
            RenderContents(writer);
        }
    }
}
