/*
 * Three container zones, left, center and right, numbered 0 to 2.
 */
namespace WelriNo.Core.UI
{
    public enum ContainerZones
    {
        LeftZone,
        CenterZone,
        RightZone
    }
}
