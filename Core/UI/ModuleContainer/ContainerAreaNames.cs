/*
 * Names the areas of a module container; renderers report theirs through AreaName.
 */
namespace WelriNo.Core.UI.ModuleContainer
{
    public enum ContainerAreaNames
    {
        TitleArea,
        MenuArea,
        BodyArea,
        MinimizeArea 
    }
}
