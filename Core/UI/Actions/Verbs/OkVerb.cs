/*
 * A module verb with the ID "Ok" whose default caption and tooltip describe applying action-panel
 * changes and closing the panel.
 */
using System.Web.UI.WebControls;

namespace WelriNo.Core.UI.Actions.Verbs
{
    internal class OkVerb : ModuleVerb
    {
        #region Protected Properties
        /// <summary>
        /// The fallback caption and description are supplied to the ModuleVerb base through these
        /// overrides.
        /// </summary>
        protected override string DefaultText
        {
            get
            {
                return "Apply and Close";
            }
        }

        protected override string DefaultDescription
        {
            get
            {
                return "Applies changes made in the action panel and closes the action panel.";
            }
        }
        #endregion

        #region Constructors
        public OkVerb()
            : base("Ok")
        {
        }
        #endregion
    }
}
