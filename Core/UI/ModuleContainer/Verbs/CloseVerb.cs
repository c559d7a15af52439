/*
 * Defines the close verb for module containers, passing "Close" to the base constructor and
 * supplying default text and a description template with a {0} placeholder.
 */
namespace WelriNo.Core.UI.ModuleContainer.Verbs
{
    class CloseVerb : ModuleVerb
    {
        protected override string DefaultText
        {
            get
            {
                return "Close";
            }
        }

        protected override string DefaultDescription
        {
            get
            {
                return "Closes {0}";
            }
        }

        public CloseVerb()
            : base("Close")
        {
        }

    }
}
