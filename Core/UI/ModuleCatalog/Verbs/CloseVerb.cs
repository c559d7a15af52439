namespace WelriNo.Core.UI.ModuleCatalog.Verbs
{
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    /// <summary>
    /// Represents the close catalog verb.
    /// </summary>
    class CloseVerb : ModuleVerb
    {
        #region Properties

        /// <summary>
        /// Gets the default description.
        /// </summary>
        protected override string DefaultDescription
        {
            // Shown when no other description has been given for the verb.
            get { return "Closes the module catalog zone."; }
        }

        /// <summary>
        /// Gets the default text.
        /// </summary>
        protected override string DefaultText
        {
            get { return "Close"; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="T:CloseVerb"/> class.
        /// </summary>
        public CloseVerb()
            : base("Close")
        {
        }
    }
}
