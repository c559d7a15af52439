/*
 * Contract for an action panel with a name, a sync step and an apply step.
 */
namespace WelriNo.Core.UI.Actions
{
    public interface IActionPanel
    {
        string PanelName { get; }
        void SyncChanges();
        bool ApplyChanges();
    }
}
