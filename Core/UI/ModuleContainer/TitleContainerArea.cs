namespace WelriNo.Core.UI.ModuleContainer
{
    using System.ComponentModel;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using WelriNo.Core.UI.ModuleContainer.Renderers;

    /// <summary>
    /// Represents the title.
    /// </summary>
    [ToolboxData("<{0}:TitleContainerArea runat=server></{0}:TitleContainerArea>")]
    public class TitleContainerArea : ContainerArea
    {
        /// <summary>
        /// Stays null until first read, so an unused label style adds nothing to view state.
        /// </summary>
        private Style _labelStyle;

        /// <summary>
        /// Gets the label style.
        /// </summary>
        /// <returns><see cref="Style"></see> used to render the textbox label.</returns>
        [
        DefaultValue((string)null),
        Category("Appearance"),
        Description("The style used for rendering the title label."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.InnerProperty),
        ]
        public Style LabelStyle
        {
            get
            {
                if (_labelStyle == null)
                {
                    _labelStyle = new Style();
                    // A style created after tracking has started must begin tracking too, or
                    // changes made to it now would not be saved.
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)_labelStyle).TrackViewState();
                    };
                };
                return _labelStyle;
            }
        }

        /// <summary>
        /// Gets the area name. That is, the name of the container area.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ContainerAreaNames AreaName
        {
            get { return ContainerAreaNames.TitleArea; }
        }

        /// <summary>
        /// Gets the default renderer.
        /// </summary>
        protected override IContainerRenderer DefaultRenderer
        {
            // The title renderer is handed this area so it can reach the label style when
            // rendering.
            get { return new TitleRenderer(this); }
        }

        /// <summary>
        /// When this method is called, the <see cref="T:System.Web.UI.WebControls.WebControl"></see> class tracks the view state changes that occur in both the <see cref="T:System.Web.UI.WebControls.Style"></see> object and the <see cref="T:System.Web.UI.StateBag"></see> of the control.
        /// </summary>
        protected override void TrackViewState()
        {
            base.TrackViewState();
            // Only a style that already exists needs tracking; one created later starts tracking
            // in the getter.
            if (_labelStyle != null)
            {
                ((IStateManager)_labelStyle).TrackViewState();
            };
        }

        /// <summary>
        /// When this method is called, the <see cref="T:System.Web.UI.WebControls.WebControl"></see> class loads a saved state to both the <see cref="T:System.Web.UI.WebControls.Style"></see> object and the view state.
        /// </summary>
        /// <param name="savedState">The <see cref="T:System.Object"></see> that represents the control to be loaded.</param>
        protected override void LoadViewState(object savedState)
        {
            // The saved state is always the pair built by SaveViewState: the control's own state
            // first, the label style second.
            Pair t_pair = (Pair)savedState;
            base.LoadViewState(t_pair.First);
            //if we have a saved style state, load it
            if (t_pair.Second != null)
            {
                //load the state of the style
                ((IStateManager)LabelStyle).LoadViewState(t_pair.Second);
            };
        }

        /// <summary>
        /// This method is used by the .NET Framework and is not intended to be used directly from your code. For more information about implementing ASP.NET server controls, see Developing Custom ASP.NET Server Controls.
        /// </summary>
        /// <returns>
        /// The saved view state.
        /// </returns>
        protected override object SaveViewState()
        {
            // The second slot is null when no label style was ever created, which LoadViewState
            // treats as nothing to restore.
            return new Pair
            (
                base.SaveViewState(),
                (_labelStyle != null ? ((IStateManager)_labelStyle).SaveViewState() : null)
            );
        }
    }
}
