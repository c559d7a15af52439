/*
 * Verb for connecting a part: it passes Connect to the base constructor and supplies Connect as
 * default text and a description holding a {0} format placeholder.
 */
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI.ModuleContainer.Verbs
{
    internal class ConnectVerb : ModuleVerb
    {
        #region Constuctors
        public ConnectVerb() : base("Connect") { }
        #endregion

        #region Properties
        #endregion

        #region Overridables
        protected override string DefaultText
        {
            get
            {
                return "Connect";
            }
        }

        protected override string DefaultDescription
        {
            get
            {
                return "Connects {0}";
            }
        }
        #endregion
    }
}
