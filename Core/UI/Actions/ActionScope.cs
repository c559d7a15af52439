/*
 * Declares four action scope values with default numbering, so Portal is 0 and Root is 3.
 */
namespace WelriNo.Core.UI.Actions
{
    public enum ActionScope
    {
        Portal,
        Page,
        Module,
        Root
    }
}
