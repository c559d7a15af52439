namespace WelriNo.Core.UI.ModuleContainer.Renderers
{
    using System.Web.UI;
    using System.Web.UI.WebControls.WebParts;

    /// <summary>
    /// Used to pass information to <see cref="IContainerRenderer"/> implementors.
    /// </summary>
    public class RenderData
    {
        private WebPartVerbCollection _verbs;
        private WebPart _part;
        private string _titleID;

        #region Properties

        /// <summary>
        /// Gets the verbs.
        /// </summary>
        public WebPartVerbCollection Verbs
        {
            get { return _verbs; }
        }

        /// <summary>
        /// Gets the part.
        /// </summary>
        public WebPart Part
        {
            get { return _part; }
        }

        /// <summary>
        /// Gets the page.
        /// </summary>
        public Page Page
        {
            // Comes from the part, so it is null until the part sits on a page.
            get { return _part.Page; }
        }

        /// <summary>
        /// Gets the chrome.
        /// </summary>
        public ContainerChrome Chrome
        {
            // Null when the zone's chrome is not a container chrome; throws when the part has no
            // zone.
            get { return _part.Zone.WebPartChrome as ContainerChrome; }
        }

        /// <summary>
        /// Gets the title id.
        /// </summary>
        public string TitleID
        {
            get { return _titleID; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderData"/> class.
        /// </summary>
        /// <param name="verbs">The verbs.</param>
        /// <param name="part">The part.</param>
        /// <param name="titleID">The title ID.</param>
        public RenderData(WebPartVerbCollection verbs, WebPart part, string titleID)
        {
            _verbs = verbs;
            _part = part;
            _titleID = titleID;
        }
    }
}
