using System;
using WelriNo.Core.UI.ModuleContainer.Renderers;
using System.Web.UI;
using System.ComponentModel;
using System.Web.UI.WebControls;

namespace WelriNo.Core.UI.ModuleContainer
{
	/// <summary>
	/// Represents the menu area in a <see cref="Container"/>.
	/// </summary>
	[ToolboxData("<{0}:MenuContainerArea runat=server></{0}:MenuContainerArea>")]
	public class MenuContainerArea : ContainerArea
	{
		Style _menuStyle = null;
		Style _menuItemStyle = null;
		Style _menuItemHoverStyle = null;

		/// <summary>
		/// Returns the default menu area renderer.
		/// </summary>
		protected override IContainerRenderer DefaultRenderer
		{
			get
			{
				// Each read returns a new renderer, but ContainerArea caches the first one it
				// receives.
				return new PopupMenuRenderer(this);
			}
		}

		/// <summary>
		/// Returns <see cref="ContainerAreaNames.MenuArea"/>.
		/// </summary>
		/// <value>A <see cref="ContainerAreaNames"/></value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ContainerAreaNames AreaName
		{
			get
			{
				return ContainerAreaNames.MenuArea;
			}
		}

		/// <summary>
		/// Gets the <see cref="Style"/> that allows you to modify the look of the menu.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("The style used for rendering the menu.")]
		public Style MenuStyle
		{
			get
			{
				if (_menuStyle == null)
				{
					_menuStyle = new Style();
					// A style created after tracking has started has to begin tracking now, or
					// changes made to it would not be saved.
					if (IsTrackingViewState)
					{
						((IStateManager)_menuStyle).TrackViewState();
					}
				}
				return _menuStyle;
			}
		}

		/// <summary>
		/// Gets the <see cref="Style"/> that allows you to modify the look of a single item in the popup menu.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("The style used for rendering a menu item.")]
		public Style MenuItemStyle
		{
			get
			{
				if (_menuItemStyle == null)
				{
					_menuItemStyle = new Style();
					if (IsTrackingViewState)
					{
						((IStateManager)_menuItemStyle).TrackViewState();
					}
				}
				return _menuItemStyle;
			}
		}

		/// <summary>
		/// Gets the <see cref="Style"/> that allows you to modify the look of a single item in the popup menu
		/// whenever the mouse hovers over the item.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("The style used for rendering a menu item when the mouse hovers over it.")]
		public Style MenuItemHoverStyle
		{
			get
			{
				if (_menuItemHoverStyle == null)
				{
					_menuItemHoverStyle = new Style();
					if (IsTrackingViewState)
					{
						((IStateManager)_menuItemHoverStyle).TrackViewState();
					}
				}
				return _menuItemHoverStyle;
			}
		}

		/// <summary>
		/// Overrides the <see cref="Control.TrackViewState()"/> method so other styles
		/// such as <see cref="MenuStyle"/>, <see cref="MenuItemHoverStyle"/> and <see cref="MenuItemStyle"/> can be stored or restored.
		/// </summary>
		protected override void TrackViewState()
		{
			// Styles that already exist must track along with the control so their changes reach
			// SaveViewState.
			base.TrackViewState();

			if (_menuStyle != null)
			{
				((IStateManager)_menuStyle).TrackViewState();
			}
			if (_menuItemStyle != null)
			{
				((IStateManager)_menuItemStyle).TrackViewState();
			}
			if (_menuItemHoverStyle != null)
			{
				((IStateManager)_menuItemHoverStyle).TrackViewState();
			}
		}

		/// <summary>
		/// Overrides the <see cref="Control.LoadViewState(object)"/> method to also load all styles from the view state.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			// Expects the Pair written by SaveViewState: base state first, then an array of
			// exactly three style states.
			Pair p = (Pair)savedState;
			base.LoadViewState(p.First);
			object[] arr = (object[])p.Second;
			// A wrong length means the state did not come from SaveViewState, so loading is
			// refused.
			if (arr.GetLength(0) != 3)
			{
				throw new ApplicationException();
			}
			// A null slot means that style was never created, so it stays uncreated.
			if (arr[0] != null)
			{
				((IStateManager)MenuStyle).LoadViewState(arr[0]);
			}
			if (arr[1] != null)
			{
				((IStateManager)MenuItemStyle).LoadViewState(arr[1]);
			}
			if (arr[2] != null)
			{
				((IStateManager)MenuItemHoverStyle).LoadViewState(arr[2]);
			}
		}

		/// <summary>
		/// Overrides the <see cref="Control.SaveViewState()"/> method to also save all styles into the view state.
		/// </summary>
		protected override object SaveViewState()
		{
			object baseState = base.SaveViewState();
			// Slot order is menu, item, then hover, and LoadViewState reads them in that order.
			object[] arr = new object[3];
			arr[0] = _menuStyle != null ? ((IStateManager)_menuStyle).SaveViewState() : null;
			arr[1] = _menuItemStyle != null ? ((IStateManager)_menuItemStyle).SaveViewState() : null;
			arr[2] = _menuItemHoverStyle != null ? ((IStateManager)_menuItemHoverStyle).SaveViewState() : null;
			// Always returns a Pair, even when every slot is null.
			return new Pair(baseState, arr);
		}
	}
}
