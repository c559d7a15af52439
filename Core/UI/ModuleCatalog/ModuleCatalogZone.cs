using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Specialized;
using WelriNo.Core.UI.ModuleCatalog.Verbs;

namespace WelriNo.Core.UI.ModuleCatalog
{
	/// <summary>
	/// A class used to construct a catalog of modules that the user can select and add to
	/// the portal.  This class is used in the actions panel to allow the user to choose
	/// a module to add to the portal.
	/// </summary>
	[System.ComponentModel.Designer(typeof(Design.ModuleCatalogZoneDesigner))]
	public class ModuleCatalogZone : CatalogZone
	{
		#region Constructors
		#endregion

		#region Properties
		/// <summary>
		/// The ID is built from UniqueID, so it matches the name under which the dropdown's value
		/// is posted back; LoadPostData reads the selection with it.
		/// </summary>
		private string ZoneSelectorControlID
		{
			get
			{
				return String.Concat(UniqueID, IdSeparator, "zones");
			}
		}

		public string ModuleSelectorControlID
		{
			get
			{
				return String.Concat(UniqueID, IdSeparator, "modules");
			}
		}

		public override WebPartVerb AddVerb
		{
			get
			{
				if (_addVerb == null)
				{
					_addVerb = new Verbs.AddVerb();
					if (IsTrackingViewState)
						((IStateManager)_addVerb).TrackViewState();
				}
				
				return _addVerb;
			}
		}

		public override WebPartVerb CloseVerb
		{
			get
			{
				if (_closeVerb == null)
				{
					_closeVerb = new Verbs.CloseVerb();
					if (IsTrackingViewState)
						((IStateManager)_closeVerb).TrackViewState();
				}

				return _closeVerb;
			}
		}
		#endregion
		
		#region Public Methods
		#endregion

		#region Protected Methods
		/// <summary>
		/// Used to create the catalog part used to display the module list for selection.
		/// </summary>
		protected override CatalogPartCollection CreateCatalogParts()
		{
			// The catalog always has exactly one part, created together with the zone.
			return new CatalogPartCollection(new CatalogPart[] { _catalogPart });
		}

		/// <summary>
		/// Used to create the catalog part chrome for the module selection list.
		/// </summary>
		protected override CatalogPartChrome CreateCatalogPartChrome()
		{
			return new ModuleCatalogChrome(this);
		}

		/// <summary>
		/// Renders nothing.
		/// </summary>
		protected override void RenderHeader(HtmlTextWriter writer)
		{
		}

		/// <summary>
		/// Used to render the module type listing and the zone selector in the
		/// ModuleCatalogZone.
		/// </summary>
		protected override void RenderFooter(HtmlTextWriter writer)
		{
			writer.AddStyleAttribute(HtmlTextWriterStyle.Margin, "4px");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);

			DropDownList zoneSelector = new DropDownList();
			zoneSelector.ID = ZoneSelectorControlID;
			zoneSelector.Width = Unit.Pixel(125);

			// Only zones that allow layout change are offered. The option matching the last posted
			// zone, compared without regard to case, is preselected.
			WebPartZoneCollection zones = WebPartManager.Zones;
			if (zones != null)
			{
				foreach (WebPartZoneBase zone in zones)
				{
					if (zone.AllowLayoutChange)
					{
						ListItem item = new ListItem(zone.DisplayTitle, zone.ID);
						if (String.Equals(zone.ID, _selectedZone, StringComparison.InvariantCultureIgnoreCase))
						{
							item.Selected = true;
						}
						zoneSelector.Items.Add(item);
					}
				}
			}
			
			LabelStyle.AddAttributesToRender(writer, this);
			writer.AddAttribute(HtmlTextWriterAttribute.For, zoneSelector.ClientID);
			writer.RenderBeginTag(HtmlTextWriterTag.Label);
			writer.Write("Add to zone:");
			writer.RenderEndTag();
			writer.Write("&nbsp;");
			zoneSelector.ApplyStyle(EditUIStyle);
			// The dropdown is created fresh and rendered directly without being added to the
			// control tree, so its value comes back only through LoadPostData.
			zoneSelector.RenderControl(writer);
			writer.Write("&nbsp;");
			RenderVerbs(writer);
			writer.RenderEndTag();
		}

		/// <summary>
		/// Used to render the verbs for the zone.
		/// </summary>
		protected override void RenderVerbs(HtmlTextWriter writer)
		{
			// AddVerb is disabled only while it renders, when there are no modules or no zones.
			// The finally block puts back its earlier Enabled value, so the disabled state is
			// never saved to view state.
			int count = 0;
			bool addEnabled = false;

			// check if we have a count before setting the enabled flag
			WebPartDescriptionCollection partDescs = _catalogPart.GetAvailableWebPartDescriptions();
			count = (partDescs != null) ? partDescs.Count : 0;

			// Are there any parts in the selection list?
			if ((count == 0) || (WebPartManager.Zones.Count == 0))
			{
				addEnabled = AddVerb.Enabled;
				AddVerb.Enabled = false;
			}

			try
			{
				RenderVerb(writer, AddVerb);
				writer.Write("&nbsp;");
				RenderVerb(writer, CloseVerb);
			}
			finally
			{
				// Restore the enabled value
				if ((count == 0) || (WebPartManager.Zones.Count == 0))
				{
					AddVerb.Enabled = addEnabled;
				}
			}
		}

		/// <summary>
		/// Renders an individual verb for this zone.
		/// </summary>
		protected override void RenderVerb(HtmlTextWriter writer, WebPartVerb verb)
		{
			string verbID = ((ModuleVerb)verb).ID;
			IButtonControl button;
			if (VerbButtonType == ButtonType.Button)
			{
				// The button gets this zone and the verb ID, so a click posts the verb ID as the
				// event argument that RaisePostBackEvent compares.
				button = new ModuleVerbButton(this, verbID);
			}
			else
			{
				button = new ModuleVerbLinkButton(this, verbID);
			}

			button.Text = verb.Text;
			WebControl control = (WebControl)button;
			control.ApplyStyle(VerbStyle);
			control.ToolTip = verb.Description;
			control.Enabled = verb.Enabled;
			control.Page = Page;
			control.RenderControl(writer);
		}

		/// <summary>
		/// Processes the zone add action.
		/// </summary>
		protected override void RaisePostBackEvent(string eventArgument)
		{
			// The selected zone and module come from LoadPostData; an unknown zone or module adds
			// nothing. The new part is inserted at index 0 of the zone.
			if (eventArgument == AddVerb.ID && AddVerb.Visible && AddVerb.Enabled)
			{
				WebPartZoneBase zone = WebPartManager.Zones[_selectedZone];
				
				WebPartDescriptionCollection parts = _catalogPart.GetAvailableWebPartDescriptions();
				ModuleCatalogPartDescription part = parts[_selectedPart] as ModuleCatalogPartDescription;
				if (zone != null && part != null)
				{
					WebPartManager.AddWebPart(part.Part, zone, 0);
				}
			}
			base.RaisePostBackEvent(eventArgument);
		}

		/// <summary>
		/// Handles post data load for the selected module and selected zone.  Post-back
		/// override.
		/// </summary>
		protected override bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
		{
			_selectedPart = postCollection[ModuleSelectorControlID];
			_selectedZone = postCollection[ZoneSelectorControlID];

			// Returning false means no data-changed event is raised; the selections are only kept
			// for RaisePostBackEvent.
			return false;
		}

		/// <summary>
		/// Override of the TrackViewState method.  Performs all the state-tracking
		/// trackviewstates calls for the zone and any of its verbs.
		/// </summary>
		protected override void TrackViewState()
		{
			base.TrackViewState();

			if (_addVerb != null)
			{
				((IStateManager)_addVerb).TrackViewState();
			}

			if (_closeVerb != null)
			{
				((IStateManager)_closeVerb).TrackViewState();
			}
		}

		/// <summary>
		/// Override of LoadViewState.  Loads state for the module catalog zone and any
		/// module verbs associated with it.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			// Assumes a non-null Triplet in the layout SaveViewState writes: base state, then add
			// verb, then close verb. A null state throws here.
			Triplet allStates = (Triplet)savedState;
			base.LoadViewState(allStates.First);

			if (allStates.Second != null)
			{
				((IStateManager)AddVerb).LoadViewState(allStates.Second);
			}
		
			if (allStates.Third != null)
			{
				((IStateManager)CloseVerb).LoadViewState(allStates.Third);
			}
		}

		/// <summary>
		/// Override of SaveViewState.  Saves state for the module catalog zone and any
		/// module verbs associated with it.
		/// </summary>
		protected override object SaveViewState()
		{
			return new Triplet(base.SaveViewState(), 
				(_addVerb != null) ? ((IStateManager)_addVerb).SaveViewState() : null,
				(_closeVerb != null) ? ((IStateManager)_closeVerb).SaveViewState() : null);
		}
		#endregion

		#region Variables
		string _selectedPart = null;
		string _selectedZone = null;

		ModuleCatalogPart _catalogPart = new ModuleCatalogPart();
		Verbs.AddVerb _addVerb = null;
		Verbs.CloseVerb _closeVerb = null;
		#endregion
	}
}
