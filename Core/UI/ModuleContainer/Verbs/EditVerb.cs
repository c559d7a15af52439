/*
 * Declares the module verb named "Edit". Its default description keeps a {0} placeholder, which
 * this class returns unformatted.
 */
using System;

namespace WelriNo.Core.UI.ModuleContainer.Verbs
{
    
    internal class EditVerb : ModuleVerb
    {
        protected override String DefaultText
        {
            get
            {
                return "Edit";
            }
        }

        protected override String DefaultDescription
        {
            get
            {
                return "Edits the settings of {0}";
            }
        }

        public EditVerb()
            : base("Edit")
        {
        }
    }

}
