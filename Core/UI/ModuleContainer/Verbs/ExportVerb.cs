/*
 * Defines the export verb for module containers, passing "Export" to the base constructor and
 * supplying default text and a description template with a {0} placeholder.
 */
namespace WelriNo.Core.UI.ModuleContainer.Verbs
{
    class ExportVerb : ModuleVerb
    {
        protected override string DefaultText
        {
            get
            {
                return "Export";
            }
        }

        protected override string DefaultDescription
        {
            get
            {
                return "Exports the settings of {0}";
            }
        }

        public ExportVerb()
            : base("Export")
        {
        }

    }
}
