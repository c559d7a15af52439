/*
 * Two values, contracting none or all, for module editor collapsing.
 */
namespace WelriNo.Core.UI.ModuleEditor
{
    public enum CollapseStyle
    {
        ContractNone,
        ContractAll
    }
}
