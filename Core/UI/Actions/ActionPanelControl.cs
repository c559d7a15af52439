namespace WelriNo.Core.UI.Actions
{
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Defines the base class of any action panel.
    /// </summary>
    public abstract class ActionPanelControl : WebControl, IActionPanel
    {
        /// <summary>
        /// Gets the name of the panel.
        /// </summary>
        public abstract string PanelName { get; }

        /// <summary>
        /// Syncs the controls with the current state of the business object.
        /// </summary>
        public abstract void SyncChanges();

        /// <summary>
        /// Applies any changes the user made in the action panel.
        /// </summary>
        public abstract bool ApplyChanges();
    }
}
