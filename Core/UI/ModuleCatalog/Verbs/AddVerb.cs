/*
 * Declares the module verb named "Add", whose default text and description describe adding the
 * selected module to the selected zone.
 */
using System;

namespace WelriNo.Core.UI.ModuleCatalog.Verbs
{
    internal class AddVerb : ModuleVerb
    {
        protected override String DefaultText
        {
            get
            {
                return "Add";
            }
        }

        protected override String DefaultDescription
        {
            get
            {
                return "Adds the selected module to the selected zone.";
            }
        }

        public AddVerb() : base("Add")
        {
        }
    }
}
