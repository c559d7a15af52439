/*
 * Two values choosing whether a module editor collapses or not.
 */
namespace WelriNo.Core.UI.ModuleEditor
{
    public enum CollapseBehavior
    {
        NoCollapse,
        Collapse
    }
}
