/*
 * Defines the edit verb that TextModuleControl adds to its verb list, supplying the verb's label
 * and description.
 */
using System.Web.UI.WebControls.WebParts;
using WelriNo.Core.UI;

namespace WelriNo.Modules.TextModule.Verbs
{
    class ChangeTextVerb : ModuleVerb
    {
        protected override string DefaultDescription
        {
            get
            {
                return "Change the displayed text.";
            }
        }

        protected override string DefaultText
        {
            get
            {
                return "Change text";
            }
        }

        /// <summary>
        /// ChangeText is the verb's ID, and the handler runs when the verb is clicked.
        /// </summary>
        public ChangeTextVerb(WebPartEventHandler handler):
            base("ChangeText", handler){}
    }
}
