/*
 * Element kinds passed to a renderer's Render to wrap an area.
 */
namespace WelriNo.Core.UI.ModuleContainer
{
    public enum ContainerAreaTagType
    {
        Div,
        Span,
        Td,
        Tr
    }
}
