/*
 * A web part zone that supplies its own module verb objects and its own postback protocol.
 * VerbsForWebPart gathers a part's verbs, any zone verbs and the zone's built-in verbs, tagging
 * each with an event prefix. RaisePostBackEvent later decodes underscore-prefixed arguments into
 * two-field zone actions or three-field verb actions that use those same names. The seven built-in
 * verb fields are created lazily, and their view state travels as a fixed seven-slot array beside
 * the base state. Zone verbs are set only when CreateZoneVerbs runs, which happens while handling
 * a zoneverb postback.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using WelriNo.Core.UI.ModuleContainer.Verbs;

namespace WelriNo.Core.UI.ModuleContainer
{
	/// <summary>
	/// A zone used to contain a container for a module or modules.  This special
	/// class allows users to add modules to the zone and edit, delete, etc.  at the
	/// module level within the zone.
	/// </summary>
	public class ContainerZone : WebPartZone
	{
		#region Properties
		/// <summary>
		/// Each verb getter below creates its verb on first access; if view state tracking has
		/// already started, the new verb starts tracking too, so changes made to it afterwards are
		/// saved.
		/// </summary>
		public override WebPartVerb CloseVerb
		{
			get
			{
				if (_closeVerb == null)
				{
					_closeVerb = new Verbs.CloseVerb();
					if (IsTrackingViewState)
					{
						((IStateManager)_closeVerb).TrackViewState();
					}
				}

				return _closeVerb;
			}
		}

		public override WebPartVerb ConnectVerb
		{
			get
			{
				if (_connectVerb == null)
				{
					_connectVerb = new Verbs.ConnectVerb();
					if (IsTrackingViewState)
						((IStateManager)_connectVerb).TrackViewState();
				}

				return _connectVerb;
			}
		}

		public override WebPartVerb DeleteVerb
		{
			get
			{
				if (_deleteVerb == null)
				{
					_deleteVerb = new Verbs.DeleteVerb();
					if (IsTrackingViewState)
						((IStateManager)_deleteVerb).TrackViewState();
				}

				return _deleteVerb;
			}
		}

		public override WebPartVerb EditVerb
		{
			get
			{
				if (_editVerb == null)
				{
					_editVerb = new Verbs.EditVerb();
					if (IsTrackingViewState)
						((IStateManager)_editVerb).TrackViewState();
				}

				return _editVerb;
			}
		}

		public override WebPartVerb ExportVerb
		{
			get
			{
				if (_exportVerb == null)
				{
					_exportVerb = new Verbs.EditVerb();
					if (IsTrackingViewState)
						((IStateManager)_exportVerb).TrackViewState();
				}

				return _exportVerb;
			}
		}

		public override WebPartVerb MinimizeVerb
		{
			get
			{
				if (_minimizeVerb == null)
				{
					_minimizeVerb = new Verbs.MinimizeVerb();
					if (IsTrackingViewState)
						((IStateManager)_minimizeVerb).TrackViewState();
				}

				return _minimizeVerb;
			}
		}

		public override WebPartVerb RestoreVerb
		{
			get
			{
				if (_restoreVerb == null)
				{
					_restoreVerb = new Verbs.RestoreVerb();
					if (IsTrackingViewState)
						((IStateManager)_restoreVerb).TrackViewState();
				}

				return _restoreVerb;
			}
		}
		#endregion

		#region Constructors
		#endregion

		#region Public Methods
		#endregion

		#region Protected Methods
		protected override void RaisePostBackEvent(string eventArgument)
		{
			// Arguments without a leading underscore get the standard WebPartZone postback
			// handling; the underscore form is this zone's own colon-separated encoding.
			if (!eventArgument.StartsWith("_"))
			{
				base.RaisePostBackEvent(eventArgument);
			}
			else
			{
				// TrimStart removes every leading underscore, so "_close:Part1" becomes
				// "close:Part1", which splits into two fields and runs the close action on Part1.
				eventArgument = eventArgument.TrimStart('_');

				// An argument made only of underscores becomes empty here and is ignored.
				if (!String.IsNullOrEmpty(eventArgument))
				{
					string[] stringData = eventArgument.Split(':');

					// Any field count other than two or three is silently ignored, so a colon
					// inside a part or verb ID changes how the argument is read.
					if (stringData.Length == 2)
					{
						// zone event

						string zoneAction = stringData[0];
						string partID = stringData[1];
						HandleZoneAction(zoneAction, partID);
					}
					else if (stringData.Length == 3)
					{
						// verb event

						string verbAction = stringData[0];
						// For "_Drag:WebPart_News1:2" the fields are Drag, WebPart_News1 and 2;
						// for partverb and zoneverb they are the verb ID, then the part ID.
						string actionData1 = stringData[1];
						string actionData2 = stringData[2];
						HandleVerbAction(verbAction, actionData1, actionData2);
					}
				}
			}
		}

		/// <summary>
		/// Creates the ContainerChrome object used to render the zone's
		/// nonclient area.
		/// </summary>
		protected override WebPartChrome CreateWebPartChrome()
		{
			return new ContainerChrome(this, WebPartManager);
		}

		/// <summary>
		/// Override of the TrackViewState method.  Performs all the state-tracking
		/// trackviewstates calls for the zone and any of its verbs.
		/// </summary>
		protected override void TrackViewState()
		{
			// Base tracking first, then each verb that already exists; verbs created later start
			// tracking in their getters.
			base.TrackViewState();

			// Track all the viewstates for the module verbs so that all the state can be saved here.
			if (_closeVerb != null)
			{
				((IStateManager)_closeVerb).TrackViewState();
			}

			if (_connectVerb != null)
			{
				((IStateManager)_connectVerb).TrackViewState();
			}

			if (_deleteVerb != null)
			{
				((IStateManager)_deleteVerb).TrackViewState();
			}

			if (_editVerb != null)
			{
				((IStateManager)_editVerb).TrackViewState();
			}

			if (_exportVerb != null)
			{
				((IStateManager)_exportVerb).TrackViewState();
			}

			if (_minimizeVerb != null)
			{
				((IStateManager)_minimizeVerb).TrackViewState();
			}

			if (_restoreVerb != null)
			{
				((IStateManager)_restoreVerb).TrackViewState();
			}
		}

		/// <summary>
		/// override of the save view state method.  Saves all the state for the zone
		/// and the module verbs created by the zone.
		/// </summary>
		protected override object SaveViewState()
		{
			// Slot order is close, connect, delete, edit, export, minimize, restore; LoadViewState
			// reads the same indices, so both must change together. A verb never created saves
			// null.
			object[] allStates = new object[7];

			allStates[0] =
				(_closeVerb != null)
				? ((IStateManager)_closeVerb).SaveViewState() : null;
			allStates[1] =
				(_connectVerb != null)
				? ((IStateManager)_connectVerb).SaveViewState() : null;
			allStates[2] =
				(_deleteVerb != null)
				? ((IStateManager)_deleteVerb).SaveViewState() : null;
			allStates[3] =
				(_editVerb != null)
				? ((IStateManager)_editVerb).SaveViewState() : null;
			allStates[4] =
				(_exportVerb != null)
				? ((IStateManager)_exportVerb).SaveViewState() : null;
			allStates[5] =
				(_minimizeVerb != null)
				? ((IStateManager)_minimizeVerb).SaveViewState() : null;
			allStates[6] =
				(_restoreVerb != null)
				? ((IStateManager)_restoreVerb).SaveViewState() : null;

			// First holds the base zone state, Second the seven-slot verb array.
			return new Pair(base.SaveViewState(), allStates);
		}

		/// <summary>
		/// Override of the load view state method.  Loads all the state for the
		/// zone as well as the state for the various module verbs used by the zone.
		/// </summary>
		protected override void LoadViewState(object savedState)
		{
			if (savedState == null)
				base.LoadViewState(null);
			else
			{
				Pair tempState = (Pair)savedState;

				base.LoadViewState(tempState.First);

				// The array must have exactly seven slots, otherwise an ApplicationException is
				// thrown.
				object[] allStates = (object[])tempState.Second;

				if (allStates.GetLength(0) != 7)
					throw new ApplicationException("Illegal viewstate length.");

				// Loading goes through the property getters rather than the fields, so a verb that
				// does not exist yet is created before its saved state is applied; null slots
				// leave that verb untouched.
				if (allStates[0] != null)
					((IStateManager)CloseVerb).LoadViewState(allStates[0]);
				if (allStates[1] != null)
					((IStateManager)ConnectVerb).LoadViewState(allStates[1]);
				if (allStates[2] != null)
					((IStateManager)DeleteVerb).LoadViewState(allStates[2]);
				if (allStates[3] != null)
					((IStateManager)EditVerb).LoadViewState(allStates[3]);
				if (allStates[4] != null)
					((IStateManager)ExportVerb).LoadViewState(allStates[4]);
				if (allStates[5] != null)
					((IStateManager)MinimizeVerb).LoadViewState(allStates[5]);
				if (allStates[6] != null)
					((IStateManager)RestoreVerb).LoadViewState(allStates[6]);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// private method to process zone events in post-back.
		/// </summary>
		private void HandleZoneAction(string zoneAction, string partID)
		{
			// The part is looked up across the whole WebPartManager, not just this zone; an
			// unknown ID or a closed part makes the action do nothing.
			WebPart part = WebPartManager.WebParts[partID];

			if ((part != null) && !part.IsClosed)
			{
				// Action names are matched case-insensitively; an unrecognised name does nothing.
				if (String.Equals(zoneAction, "close", StringComparison.InvariantCultureIgnoreCase))
				{
					// The action only runs while the matching verb is both visible and enabled.
					if (CloseVerb.Visible && CloseVerb.Enabled)
					{
						CloseWebPart(part);
					}
				}
				else if (String.Equals(zoneAction, "connect", StringComparison.InvariantCultureIgnoreCase))
				{
					if (ConnectVerb.Visible && ConnectVerb.Enabled)
					{
						ConnectWebPart(part);
					}
				}
				else if (String.Equals(zoneAction, "delete", StringComparison.InvariantCultureIgnoreCase))
				{
					if (DeleteVerb.Visible && DeleteVerb.Enabled)
					{
						DeleteWebPart(part);
					}
				}
				else if (String.Equals(zoneAction, "edit", StringComparison.InvariantCultureIgnoreCase))
				{
					if (EditVerb.Visible && EditVerb.Enabled)
					{
						EditWebPart(part);
					}
				}
				else if (String.Equals(zoneAction, "minimize", StringComparison.InvariantCultureIgnoreCase))
				{
					if (MinimizeVerb.Visible && MinimizeVerb.Enabled)
					{
						MinimizeWebPart(part);
					}
				}
				else if (String.Equals(zoneAction, "restore", StringComparison.InvariantCultureIgnoreCase))
				{
					RestoreWebPart(part);
				}
			}
		}
		
		/// <summary>
		/// Private method to process verb events in post-back.
		/// </summary>
		private void HandleVerbAction(string verbAction, string actionData1, string actionData2)
		{
			// These are only this zone's parts, so partverb and zoneverb lookups find parts in
			// this zone alone, while Drag searches the manager.
			WebPartCollection parts = WebParts;

			if (String.Equals(verbAction, "Drag", StringComparison.InvariantCultureIgnoreCase))
			{
				string partID = actionData1;

				// The drag source may arrive with a "WebPart_" prefix: "WebPart_News1" becomes
				// "News1".
				if (actionData1.StartsWith("WebPart_"))
				{
					partID = actionData1.Substring("WebPart_".Length);
				}

				// The target index is parsed with the invariant culture; a non-numeric value makes
				// Int32.Parse throw.
				int zoneIndex = Int32.Parse(actionData2, CultureInfo.InvariantCulture);

				WebPart part = WebPartManager.WebParts[partID];
				if ((part != null) && !part.IsClosed)
				{
					// Within the same zone, removing the part shifts later parts down by one: a
					// part at index 1 dropped at index 3 ends up at index 2.
					if (WebParts.Contains(part) && (part.ZoneIndex < zoneIndex))
					{
						// moving within the same zone
						zoneIndex--;
					}

					WebPartZoneBase sourceZone = part.Zone;
					// The move is refused when this zone or the source zone disallows layout
					// changes, the display mode disallows page design, the part has no zone, or it
					// would leave its zone without AllowZoneChange.
					if (!AllowLayoutChange ||
					   !WebPartManager.DisplayMode.AllowPageDesign ||
					   (sourceZone == null) ||
					   !sourceZone.AllowLayoutChange ||
					   (!part.AllowZoneChange && sourceZone != this))
					{
						return;
					}

					WebPartManager.MoveWebPart(part, this, zoneIndex);
				}
			}
			// verb event
			else if (String.Equals(verbAction, "partverb", StringComparison.InvariantCultureIgnoreCase))
			{
				string currentVerbID = actionData1;
				WebPart currentPart = parts[actionData2];

				if ((currentPart != null) && !currentPart.IsClosed)
				{
					// The first verb whose ID matches ends the search, whether or not it was
					// allowed to run.
					foreach (WebPartVerb partVerb in currentPart.Verbs)
					{
						if (partVerb.ID == currentVerbID)
						{
							if (partVerb.Visible && partVerb.Enabled)
							{
								partVerb.ServerClickHandler(partVerb, new WebPartEventArgs(currentPart));
							}

							break;
						}
					}
				}
			}
			// zone event
			else if (String.Equals(verbAction, "zoneverb", StringComparison.InvariantCultureIgnoreCase))
			{
				// Zone verbs are rebuilt here so their handlers are available for this postback.
				CreateZoneVerbs();

				WebPart currentPart = parts[actionData2];

				if ((currentPart != null) && !currentPart.IsClosed)
				{
					string currentVerbID = actionData1;

					foreach (WebPartVerb zoneVerb in _zoneVerbs)
					{
						if (zoneVerb.ID == currentVerbID)
						{
							if (zoneVerb.Visible && zoneVerb.Enabled)
							{
								zoneVerb.ServerClickHandler(zoneVerb, new WebPartEventArgs(currentPart));
							}

							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// private method to create all of the zone verbs for this zone.
		/// </summary>
		private void CreateZoneVerbs()
		{
			WebPartVerbsEventArgs args = new WebPartVerbsEventArgs();
			// OnCreateVerbs raises the CreateVerbs event; its handlers fill args.Verbs.
			OnCreateVerbs(args);
			// Kept so VerbsForWebPart can include these verbs.
			_zoneVerbs = args.Verbs;
		}

		/// <summary>
		/// gets all of the verbs (part and zone) related to a particular webpart.
		/// </summary>
		internal WebPartVerbCollection VerbsForWebPart(WebPart webPart)
		{
			// Resulting order: part verbs, zone verbs, then minimize, restore, close, delete,
			// edit, connect; ExportVerb is not included.
			List<ModuleVerb> verbs = new List<ModuleVerb>();

			WebPartVerbCollection partVerbs = webPart.Verbs;
			if (partVerbs != null)
			{
				// Each part verb is cast to ModuleVerb, so a verb of another type throws
				// InvalidCastException.
				foreach (ModuleVerb partVerb in partVerbs)
				{
					// Only verbs with a server handler get the "partverb" prefix, which
					// HandleVerbAction recognises; other verbs keep their existing prefix.
					if (partVerb.ServerClickHandler != null)
					{
						partVerb.EventArgumentPrefix = "partverb";
					}
					verbs.Add(partVerb);
				}
			}

			// Zone verbs appear only if CreateZoneVerbs already ran on this instance.
			if (_zoneVerbs != null)
			{
				foreach (ModuleVerb zoneVerb in _zoneVerbs)
				{
					if (zoneVerb.ServerClickHandler != null)
					{
						zoneVerb.EventArgumentPrefix = "zoneverb";
					}
					verbs.Add(zoneVerb);
				}
			}

			ModuleVerb minimizeVerb = (ModuleVerb)MinimizeVerb;
			// The built-in verbs get prefixes equal to the action names HandleZoneAction matches.
			minimizeVerb.EventArgumentPrefix = "minimize";
			verbs.Add(minimizeVerb);

			ModuleVerb restoreVerb = (ModuleVerb)RestoreVerb;
			restoreVerb.EventArgumentPrefix = "restore";
			verbs.Add(restoreVerb);

			ModuleVerb closeVerb = (ModuleVerb)CloseVerb;
			closeVerb.EventArgumentPrefix = "close";
			verbs.Add(closeVerb);

			ModuleVerb deleteVerb = (ModuleVerb)DeleteVerb;
			deleteVerb.EventArgumentPrefix = "delete";
			verbs.Add(deleteVerb);

			ModuleVerb editVerb = (ModuleVerb)EditVerb;
			editVerb.EventArgumentPrefix = "edit";
			verbs.Add(editVerb);

			ModuleVerb connectVerb = (ModuleVerb)ConnectVerb;
			connectVerb.EventArgumentPrefix = "connect";
			verbs.Add(connectVerb);

			return new WebPartVerbCollection(verbs.ToArray());
		}
		#endregion

		#region Variables
		/// <summary>
		/// Null until the matching getter runs; SaveViewState writes a null slot for a verb that is
		/// still null.
		/// </summary>
		ModuleVerb _closeVerb = null;
		ModuleVerb _connectVerb = null;
		ModuleVerb _deleteVerb = null;
		ModuleVerb _editVerb = null;
		ModuleVerb _exportVerb = null;
		ModuleVerb _minimizeVerb = null;
		ModuleVerb _restoreVerb = null;
		/// <summary>
		/// Filled by CreateZoneVerbs and read by HandleVerbAction and VerbsForWebPart.
		/// </summary>
		WebPartVerbCollection _zoneVerbs = null;
		#endregion
	}
}
