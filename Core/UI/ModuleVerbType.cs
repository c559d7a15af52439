/*
 * Three verb kinds, zone, page or global, numbered 0 to 2.
 */
namespace WelriNo.Core.UI
{
    public enum ModuleVerbType
    {
        Zone,
        Page,
        Global
    }
}
