/*
 * Declares an internal class with no members.
 */
namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    class MinimizeAreaRenderer
    {
    }
}
