namespace WelriNo.Core.Controls
{
    using System;
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using WelriNo.Core.Utils;
    using WelriNo.FriendlyUrls;

    /// <summary>
    /// Displays the portal logo.
    /// </summary>
    [PersistChildren(false), ParseChildren(ChildrenAsProperties = true), ToolboxData("<{0}:PortalLogo runat=server></{0}:PortalLogo>")]
    public class PortalLogo : Control
    {
        #region Properties

        private ImageStyle _style = null;
        private bool _renderHyperlink = true;

        /// <summary>
        /// Gets or sets a value indicating whether to render a link to the portal's root page or not.
        /// </summary>
        [DefaultValue(true), Category("Behavior"), Description("Indicates whether to render a link to the portal's root page."), PersistenceMode(PersistenceMode.Attribute)]
        public bool RenderHyperlink
        {
            get { return _renderHyperlink; }
            set { _renderHyperlink = value; }
        }

        /// <summary>
        /// Gets the style of the prtoal's logo.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ImageStyle Style
        {
            get
            {
                if (_style == null)
                {
                    _style = new ImageStyle();
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_style).TrackViewState();
                    };
                };
                return _style;
            }
        }

        #endregion

        /// <summary>
        /// Sends server control content to a provided <see cref="T:System.Web.UI.HtmlTextWriter"></see> object, which writes the content to be rendered on the client.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Web.UI.HtmlTextWriter"></see> object that receives the server control content.</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // Nothing at all is rendered when the portal has no logo resource.
            if ((_WelriNo.CurrentPortal.LogoResourceID != null) && (_WelriNo.CurrentPortal.LogoResourceID != Guid.Empty))
            {
                if (_renderHyperlink)
                {
                    // With no root page, a null page ID is passed to build the link.
                    writer.AddAttribute(HtmlTextWriterAttribute.Href, UrlRewriter.Instance.CreateFriendlyRelativePath(_WelriNo.CurrentPortal.Name, _WelriNo.CurrentPortal.RootPage != null ? (int?)_WelriNo.CurrentPortal.RootPage.ID : null));
                    writer.RenderBeginTag(HtmlTextWriterTag.A);
                };
                writer.AddAttribute(HtmlTextWriterAttribute.Src, ResourceManager.GetResourceClientHyperlink(_WelriNo.CurrentPortal.LogoResourceID));
                // A zero border stops browsers from drawing a link border around an image inside
                // an anchor.
                writer.AddAttribute(HtmlTextWriterAttribute.Border, "0");
                Style.AddAttributesToRender(writer);
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
                // Closes the anchor only when one was opened above, keeping the tags balanced.
                if (_renderHyperlink)
                {
                    writer.RenderEndTag();
                };
            };
        }

        /// <summary>
        /// When this method is called, the <see cref="T:System.Web.UI.Control"></see> class loads a saved state to both the <see cref="T:System.Web.UI.WebControls.Style"></see> object and the view state.
        /// </summary>
        /// <param name="savedState">The <see cref="T:System.Object"></see> that represents the control to be loaded.</param>
        protected override void LoadViewState(object savedState)
        {
            Pair pair = (Pair)savedState;
            // Reading Style here creates the style if needed, so the saved style state can always
            // be loaded.
            base.LoadViewState(pair.First);
            ((IStateManager)Style).LoadViewState(pair.Second);
        }

        /// <summary>
        /// This method is used by the .NET Framework and is not intended to be used directly from your code. For more information about implementing ASP.NET server controls, see Developing Custom ASP.NET Server Controls.
        /// </summary>
        /// <returns>
        /// The saved view state.
        /// </returns>
        protected override object SaveViewState()
        {
            // The style state slot stays null when the style was never used.
            return new Pair
            (
                base.SaveViewState(),
                (_style != null ? ((IStateManager)_style).SaveViewState() : null)
            );
        }

        /// <summary>
        /// When this method is called, the <see cref="T:System.Web.UI.Control"></see> class tracks the view state changes that occur in both the <see cref="T:System.Web.UI.WebControls.Style"></see> object and the <see cref="T:System.Web.UI.StateBag"></see> of the control.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();
            if (_style != null)
            {
                ((IStateManager)_style).TrackViewState();
            };
        }
    }
}
