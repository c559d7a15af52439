namespace WelriNo.Core.Controls
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// The style used for images.
    /// </summary>
    public class ImageStyle : Component, IStateManager
    {
        #region Properties

        /// <summary>
        /// Either a bag passed in by the owner or one created on demand by this style.
        /// </summary>
        private StateBag _stateBag = null;
        /// <summary>
        /// True only for the parameterless constructor; only an owned bag is saved, loaded and
        /// tracked here.
        /// </summary>
        private bool _ownStateBag = false;
        /// <summary>
        /// One bit per property, set when that property is assigned, so unassigned properties
        /// render no attribute.
        /// </summary>
        private BitArray _setFields = null;

        #endregion

        //fields

        /// <summary>
        /// The bit index of the width field.
        /// </summary>
        protected const int _widthFieldBitIndex = 0;

        /// <summary>
        /// The bit index of the height field.
        /// </summary>
        protected const int _heightFieldBitIndex = 1;

        /// <summary>
        /// The bit index of the image alignment field.
        /// </summary>
        protected const int _imageAlignFieldBitIndex = 2;

        //ViewState (StateBag)

        /// <summary>
        /// Gets an <see cref="T:System.Web.UI.StateBag"></see> collection of values for a <see cref="T:System.Web.UI.WebControls.Style"></see> object.
        /// </summary>
        private StateBag ViewState
        {
            get
            {
                if (_stateBag == null)
                {
                    // Call with caseInsensitive set to false to improve performance.
                    _stateBag = new StateBag(false);

                    // A lazily created bag must join tracking at once, otherwise changes made
                    // before the next save would be lost.
                    if (((IStateManager)this).IsTrackingViewState)
                    {
                        ((IStateManager)_stateBag).TrackViewState();
                    };
                };
                return _stateBag;
            }
        }

        /// <summary>
        /// Gets a collection of field identifiers.
        /// </summary>
        protected virtual BitArray SetFields
        {
            get
            {
                if (_setFields == null)
                {
                    // 3 fields currently defined.
                    _setFields = new BitArray(3);
                };
                return _setFields;
            }
        }

        /// <summary>
        /// Returns true if the server control should save state change that occur in the <see cref="T:System.Web.UI.StateBag"></see> object to the view state of the server control.
        /// </summary>
        bool IStateManager.IsTrackingViewState
        {
            get { return ((IStateManager)ViewState).IsTrackingViewState; }
        }

        //properties

        /// <summary>
        /// Gets or sets the width of the logo.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Web.UI.WebControls.Unit"></see> value that specifies the width of a <see cref="T:System.Web.UI.WebControls.WebControl"></see> and, by default, its text. The default is <see cref="F:System.Web.UI.WebControls.Unit.Empty"></see>.
        /// </returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// The assigned <see cref="T:System.Web.UI.WebControls.Unit"></see> value is negative.
        /// </exception>
        [DefaultValue(typeof(Unit), ""), Category("Layout"), NotifyParentProperty(true), Description("The width of the portal logo.")]
        public Unit Width
        {
            get
            {
                Unit width = Unit.Empty;
                if (SetFields[_widthFieldBitIndex])
                {
                    width = (Unit)ViewState["Width"];
                };
                return width;
            }
            set
            {
                // A negative unit is rejected; a zero width is allowed.
                if (value.Value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", "out of range.");
                };
                ViewState["Width"] = value;
                SetFields[_widthFieldBitIndex] = true;
            }
        }

        /// <summary>
        /// Gets or sets the height of the logo.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Web.UI.WebControls.Unit"></see> value that specifies the height of a <see cref="T:System.Web.UI.WebControls.WebControl"></see> and, by default, its text. The default is <see cref="F:System.Web.UI.WebControls.Unit.Empty"></see>.
        /// </returns>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        /// The assigned <see cref="T:System.Web.UI.WebControls.Unit"></see> value is negative.
        /// </exception>
        [DefaultValue(typeof(Unit), ""), Description("The height of the portal logo."), Category("Layout"), NotifyParentProperty(true)]
        public Unit Height
        {
            get
            {
                Unit height = Unit.Empty;
                if (SetFields[_heightFieldBitIndex])
                {
                    height = (Unit)ViewState["Height"];
                };
                return height;
            }
            set
            {
                // A negative height is rejected; a zero height is allowed.
                if (value.Value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", "out of range.");
                };
                ViewState["Height"] = value;
                SetFields[_heightFieldBitIndex] = true;
            }
        }

        /// <summary>
        /// Gets or sets the logo's alignment.
        /// </summary>
        [DefaultValue(typeof(ImageAlign), ""), Description("The alignment of the portal logo."), NotifyParentProperty(true), Category("Layout")]
        public ImageAlign Align
        {
            get
            {
                ImageAlign imageAlign = ImageAlign.NotSet;
                if (SetFields[_imageAlignFieldBitIndex])
                {
                    imageAlign = (ImageAlign)ViewState["Align"];
                };
                return imageAlign;
            }
            set
            {
                ViewState["Align"] = value;
                SetFields[_imageAlignFieldBitIndex] = true;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageStyle"/> class.
        /// </summary>
        public ImageStyle()
            : this(null)
        {
            // Marks the bag as belonging to this style, so this style saves and restores it
            // itself.
            _ownStateBag = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageStyle"/> class.
        /// </summary>
        /// <param name="stateBag">The state bag.</param>
        public ImageStyle(StateBag stateBag)
        {
            _stateBag = stateBag;
            // This style holds nothing that needs finalizing, so the finalizer inherited from
            // Component is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Adds the attributes to render.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void AddAttributesToRender(HtmlTextWriter writer)
        {
            this.AddAttributesToRender(writer, null);
        }

        /// <summary>
        /// Adds the attributes to render.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="owner">The owner.</param>
        public void AddAttributesToRender(HtmlTextWriter writer, WebControl owner)
        {
            // Only assigned values are written; unset fields leave the attribute out so the
            // browser default applies.
            if (SetFields[_widthFieldBitIndex])
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Width, Width.ToString(CultureInfo.InvariantCulture));
            };
            if (SetFields[_heightFieldBitIndex])
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Height, Height.ToString(CultureInfo.InvariantCulture));
            };
            if (SetFields[_imageAlignFieldBitIndex] && Align != ImageAlign.NotSet)
            {
                // The alignment is written by its enum name.
                writer.AddAttribute(HtmlTextWriterAttribute.Align, Align.ToString());
            };
        }

        /// <summary>
        /// Loads the state.
        /// </summary>
        /// <param name="state">The state.</param>
        void IStateManager.LoadViewState(object state)
        {
            if ((state != null) && _ownStateBag)
            {
                ((IStateManager)ViewState).LoadViewState(state);
            };
            if (_stateBag != null)
            {
                // The field bits are restored from the bag; when no bits were saved this leaves
                // them null, and SetFields then starts fresh with nothing marked as set.
                _setFields = ViewState["setBits"] as BitArray;
            };
        }

        /// <summary>
        /// Saves the state.
        /// </summary>
        object IStateManager.SaveViewState()
        {
            if (_stateBag != null)
            {
                // The field bits go into the bag so that an owner that shares the bag also saves
                // them.
                ViewState["setBits"] = _setFields;
                if (_ownStateBag)
                {
                    // A shared bag is saved by its owner, so only an owned bag returns state here.
                    return ((IStateManager)ViewState).SaveViewState();
                };
            };
            return null;
        }

        /// <summary>
        /// Tracks the state.
        /// </summary>
        void IStateManager.TrackViewState()
        {
            if (_ownStateBag)
            {
                ((IStateManager)ViewState).TrackViewState();
            };
        }
    }
}
