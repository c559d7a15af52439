namespace WelriNo.Core.UI
{
    using System;
    using System.Web.UI.WebControls.WebParts;

    /// <summary>
    /// Represents the module manager.
    /// </summary>
    public class ModuleManager : WebPartManager
    {
        /// <summary>
        /// The action display mode.
        /// </summary>
        public static readonly WebPartDisplayMode ActionDisplayMode = null;

        #region Constructors

        /// <summary>
        /// Initializes the <see cref="ModuleManager"/> class.
        /// </summary>
        static ModuleManager()
        {
            //create the web part display modes
            ActionDisplayMode = new ActionDisplayMode();
        }

        #endregion

        /// <summary>
        /// Creates the display modes, including the action display mode.
        /// </summary>
        protected override WebPartDisplayModeCollection CreateDisplayModes()
        {
            WebPartDisplayModeCollection dmc = base.CreateDisplayModes();
            // Adds the extra mode after the built-in ones so that it can be chosen like any other
            // mode.
            dmc.Add(ActionDisplayMode);
            return dmc;
        }
    }

    /// <summary>
    /// Encapsulate common portions of catalog, editor, and connection web part modes.
    /// </summary>
    internal sealed class ActionDisplayMode : WebPartDisplayMode
    {
        #region Properties

        /// <summary>
        /// Gets a value indicating that web part design is not allowed.
        /// </summary>
        /// <returns>
        /// <b>false</b> by default. <see cref="WebPartDisplayMode"/> values that allow web part design return <b>true</b> for this property.
        /// </returns>
        public override bool AllowPageDesign
        {
            // Modules cannot be moved or rearranged while in this mode.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating that it is not necessary to show the hidden web parts in the zone.
        /// </summary>
        /// <returns>
        /// <b>false</b> by default. <see cref="WebPartDisplayMode"/> values that allow web part design return <b>true</b> for this property.
        /// </returns>
        public override bool ShowHiddenWebParts
        {
            // Hidden modules stay hidden in this mode.
            get { return false; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionDisplayMode"/> class.
        /// </summary>
        public ActionDisplayMode()
            : base("Action")
        {
        }
    }
}
