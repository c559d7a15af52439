/*
 * Defines the restore verb for module containers, passing "Restore" to the base constructor and
 * supplying default text and a description template with a {0} placeholder.
 */
namespace WelriNo.Core.UI.ModuleContainer.Verbs
{
    class RestoreVerb : ModuleVerb
    {
        protected override string DefaultText
        {
            get
            {
                return "Restore";
            }
        }

        protected override string DefaultDescription
        {
            get
            {
                return "Restores {0}";
            }
        }

        public RestoreVerb()
            : base("Restore")
        {
        }

    }
}
