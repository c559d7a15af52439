/*
 * Verb for deleting a part: it passes Delete to the base constructor and supplies Delete as
 * default text and a description holding a {0} format placeholder.
 */
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleContainer.Verbs
{
    internal class DeleteVerb : ModuleVerb
    {
        #region Constuctors
        public DeleteVerb() : base("Delete") { }
        #endregion

        #region Properties
        #endregion

        #region Overridables
        protected override string DefaultText
        {
            get
            {
                return "Delete";
            }
        }

        protected override string DefaultDescription
        {
            get
            {
                return "Deletes {0}";
            }
        }
        #endregion
    }
}
