/*
 * Defines the edit-contents verb for module containers, passing "EditContents" to the base
 * constructor and supplying default text and a description template with a {0} placeholder.
 */
namespace WelriNo.Core.UI.ModuleContainer.Verbs
{
    class EditContentsVerb : ModuleVerb
    {
        protected override string DefaultText
        {
            get
            {
                return "EditContents";
            }
        }

        protected override string DefaultDescription
        {
            get
            {
                return "Edits the contents of {0}";
            }
        }

        public EditContentsVerb()
            : base("EditContents")
        {
        }
    }
}
