// Stand-in for the ASP.NET Web Parts framework, which Mono lacks: the manager of a page's parts, zones and display mode.
using System.Collections;
using System.Collections.Generic;

namespace System.Web.UI.WebControls.WebParts
{
	public abstract class WebPartDisplayMode
	{
		readonly string _name;

		protected WebPartDisplayMode(string name)
		{
			_name = name;
		}

		public string Name { get { return _name; } }
		public virtual bool AllowPageDesign { get { return true; } }
		public virtual bool ShowHiddenWebParts { get { return false; } }
	}

	/// <summary>
	/// Finds the page's parts in personalization at InitComplete and keeps them as its own children (so a
	/// part's UniqueID stays when it moves between zones); the zones render them. Personalization is saved
	/// once state is saved, when something changed and the scope is modifiable.
	/// </summary>
	[ViewStateModeById]
	public class WebPartManager : Control
	{
		sealed class Mode : WebPartDisplayMode
		{
			readonly bool _allowPageDesign;

			public Mode(string name, bool allowPageDesign)
				: base(name)
			{
				_allowPageDesign = allowPageDesign;
			}

			public override bool AllowPageDesign { get { return _allowPageDesign; } }
		}

		public static readonly WebPartDisplayMode BrowseDisplayMode = new Mode("Browse", false);
		public static readonly WebPartDisplayMode CatalogDisplayMode = new Mode("Catalog", true);
		public static readonly WebPartDisplayMode DesignDisplayMode = new Mode("Design", true);
		public static readonly WebPartDisplayMode EditDisplayMode = new Mode("Edit", true);

		readonly List<WebPart> _parts = new List<WebPart>();
		readonly WebPartZoneCollection _zones = new WebPartZoneCollection();
		WebPartDisplayModeCollection _displayModes;
		WebPartDisplayMode _displayMode = BrowseDisplayMode;
		WebPart _selectedWebPart;
		WebPartPersonalization _personalization;
		bool _changed;

		public event WebPartEventHandler WebPartAdded;
		public event WebPartEventHandler WebPartDeleted;
		public event WebPartCancelEventHandler WebPartClosing;
		public event WebPartAuthorizationEventHandler AuthorizeWebPart;

		public static WebPartManager GetCurrentWebPartManager(Page page)
		{
			return page.Items[typeof(WebPartManager)] as WebPartManager;
		}

		public WebPartDisplayModeCollection DisplayModes
		{
			get { return _displayModes ?? (_displayModes = CreateDisplayModes()); }
		}

		/// <summary>Kept in control state; leaving Edit mode ends editing.</summary>
		public WebPartDisplayMode DisplayMode
		{
			get { return _displayMode; }
			// Setting the mode raises no DisplayModeChanging or DisplayModeChanged event in this
			// stub, unlike ASP.NET, which raises both around the change.
			set
			{
				if (!DisplayModes.Contains(value))
				{
					throw new ArgumentException("Unknown display mode.", "value");
				}
				if (_displayMode == EditDisplayMode && value != EditDisplayMode)
				{
					EndWebPartEditing();
				}
				_displayMode = value;
			}
		}

		public WebPartZoneCollection Zones { get { return _zones; } }
		public WebPartCollection WebParts { get { return new WebPartCollection(_parts); } }
		public WebPart SelectedWebPart { get { return _selectedWebPart; } }

		public WebPartPersonalization Personalization
		{
			get { return _personalization ?? (_personalization = new WebPartPersonalization(this)); }
		}

		internal List<WebPart> Parts { get { return _parts; } }

		internal bool IsPersonalizationChanged
		{
			get
			{
				foreach (WebPart part in _parts)
				{
					IPersonalizable personalizable = GetPersonalizable(part);
					if (personalizable != null && personalizable.IsDirty)
					{
						return true;
					}
				}
				return _changed;
			}
		}

		/// <summary>
		/// This stub offers no Connect display mode, unlike ASP.NET, whose default list also holds
		/// ConnectDisplayMode.
		/// </summary>
		protected virtual WebPartDisplayModeCollection CreateDisplayModes()
		{
			WebPartDisplayModeCollection modes = new WebPartDisplayModeCollection();
			modes.Add(BrowseDisplayMode);
			modes.Add(CatalogDisplayMode);
			modes.Add(DesignDisplayMode);
			modes.Add(EditDisplayMode);
			return modes;
		}

		/// <summary>A <see cref="WebPart"/> comes back as it is; any other control is wrapped.</summary>
		public virtual WebPart CreateWebPart(Control control)
		{
			WebPart part = control as WebPart;
			if (part == null)
			{
				part = new GenericWebPart(control);
				part.ID = "gwp" + control.ID;
			}
			return part;
		}

		/// <summary>Adds the part as a dynamic part with a new page-unique ID at that index of the zone.</summary>
		public WebPart AddWebPart(WebPart webPart, WebPartZoneBase zone, int zoneIndex)
		{
			string id = "wp" + Guid.NewGuid().ToString("N");
			GenericWebPart generic = webPart as GenericWebPart;
			if (generic != null)
			{
				generic.ChildControl.ID = id;
				id = "gwp" + id;
			}
			webPart.ID = id;
			webPart.IsStatic = false;
			webPart.UserOwned = Personalization.Scope == PersonalizationScope.User;
			_parts.Add(webPart);
			Controls.Add(webPart);
			Place(webPart, zone, zoneIndex);
			// Only WebPartAdded is raised here; ASP.NET raises the cancelable WebPartAdding event
			// first.
			if (WebPartAdded != null)
			{
				WebPartAdded(this, new WebPartEventArgs(webPart));
			}
			_changed = true;
			return webPart;
		}

		/// <summary>
		/// Moving a part raises no WebPartMoving or WebPartMoved event in this stub, unlike
		/// ASP.NET, which raises both.
		/// </summary>
		public void MoveWebPart(WebPart webPart, WebPartZoneBase zone, int zoneIndex)
		{
			Place(webPart, zone, zoneIndex);
			_changed = true;
		}

		/// <summary>
		/// Only WebPartClosing is raised here; ASP.NET also raises WebPartClosed after the part has
		/// closed.
		/// </summary>
		public void CloseWebPart(WebPart webPart)
		{
			WebPartCancelEventArgs args = new WebPartCancelEventArgs(webPart);
			if (WebPartClosing != null)
			{
				WebPartClosing(this, args);
			}
			if (!args.Cancel)
			{
				Close(webPart);
			}
		}

		/// <summary>
		/// Removes a dynamic part. In user scope a part of the shared layout cannot go away for everyone, so
		/// it is closed for the user instead.
		/// </summary>
		public void DeleteWebPart(WebPart webPart)
		{
			if (webPart.IsStatic)
			{
				throw new InvalidOperationException("Only dynamic parts can be deleted.");
			}
			if (Personalization.Scope == PersonalizationScope.User && !webPart.UserOwned)
			{
				Close(webPart);
				return;
			}
			if (webPart == _selectedWebPart)
			{
				EndWebPartEditing();
			}
			_parts.Remove(webPart);
			Controls.Remove(webPart);
			Renumber(webPart.Zone, null, 0);
			// Only WebPartDeleted is raised in this stub; ASP.NET raises WebPartDeleting first,
			// and that event can cancel the deletion.
			if (WebPartDeleted != null)
			{
				WebPartDeleted(this, new WebPartEventArgs(webPart));
			}
			_changed = true;
		}

		/// <summary>
		/// Unlike ASP.NET, this stub raises no SelectedWebPartChanging or SelectedWebPartChanged
		/// event when editing begins or ends.
		/// </summary>
		public void BeginWebPartEditing(WebPart webPart)
		{
			if (_displayMode != EditDisplayMode)
			{
				throw new InvalidOperationException("Parts are edited in Edit mode only.");
			}
			_selectedWebPart = webPart;
		}

		public void EndWebPartEditing()
		{
			_selectedWebPart = null;
		}

		internal void SetPersonalizationDirty()
		{
			_changed = true;
		}

		internal void RegisterZone(WebPartZoneBase zone)
		{
			_zones.Add(zone);
		}

		/// <summary>The zone's open parts in zone-index order.</summary>
		internal List<WebPart> GetZoneParts(WebPartZoneBase zone)
		{
			List<WebPart> parts = _parts.FindAll(delegate(WebPart part) { return part.Zone == zone && !part.IsClosed; });
			parts.Sort(delegate(WebPart a, WebPart b) { return a.ZoneIndex.CompareTo(b.ZoneIndex); });
			return parts;
		}

		internal static IPersonalizable GetPersonalizable(WebPart part)
		{
			GenericWebPart generic = part as GenericWebPart;
			return (generic != null ? generic.ChildControl : part) as IPersonalizable;
		}

		void Close(WebPart webPart)
		{
			if (webPart == _selectedWebPart)
			{
				EndWebPartEditing();
			}
			webPart.IsClosed = true;
			Renumber(webPart.Zone, null, 0);
			_changed = true;
		}

		void Place(WebPart webPart, WebPartZoneBase zone, int zoneIndex)
		{
			WebPartZoneBase oldZone = webPart.Zone;
			webPart.Zone = zone;
			if (oldZone != null && oldZone != zone)
			{
				Renumber(oldZone, null, 0);
			}
			Renumber(zone, webPart, zoneIndex);
		}

		/// <summary>Numbers the zone's open parts from 0, putting <paramref name="insert"/> at <paramref name="index"/>.</summary>
		void Renumber(WebPartZoneBase zone, WebPart insert, int index)
		{
			List<WebPart> parts = GetZoneParts(zone);
			if (insert != null)
			{
				parts.Remove(insert);
				parts.Insert(Math.Max(0, Math.Min(index, parts.Count)), insert);
			}
			for (int i = 0; i < parts.Count; i++)
			{
				parts[i].ZoneIndex = i;
			}
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			Page.Items[typeof(WebPartManager)] = this;
			Page.RegisterRequiresControlState(this);
			Page.InitComplete += Page_InitComplete;
			Page.SaveStateComplete += Page_SaveStateComplete;
		}

		/// <summary>Puts the stored parts that pass authorization into their zones, before view state and post data load.</summary>
		void Page_InitComplete(object sender, EventArgs e)
		{
			foreach (Hashtable record in Personalization.Load())
			{
				string typeName = (string)record["Type"];
				Control control;
				if (typeName.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase))
				{
					control = Page.LoadControl(typeName);
				}
				else
				{
					Type type = Type.GetType(typeName);
					if (type == null)
					{
						continue;
					}
					control = (Control)Activator.CreateInstance(type);
				}
				control.ID = (string)record["ID"];
				WebPart part = CreateWebPart(control);
				WebPartAuthorizationEventArgs args = new WebPartAuthorizationEventArgs(part.AuthorizationFilter);
				if (AuthorizeWebPart != null)
				{
					AuthorizeWebPart(this, args);
				}
				part.Zone = _zones[(string)record["Zone"]];
				if (!args.IsAuthorized || part.Zone == null)
				{
					continue;
				}
				part.ZoneIndex = (int)record["Index"];
				part.IsClosed = (bool)record["Closed"];
				part.ChromeState = (PartChromeState)record["State"];
				part.Title = (string)record["Title"];
				part.Description = (string)record["Description"];
				part.IsStatic = false;
				part.SharedRecord = (Hashtable)record["Shared"];
				part.UserOwned = record["User"] != null;
				_parts.Add(part);
				Controls.Add(part);
				IPersonalizable personalizable = GetPersonalizable(part);
				Hashtable entries = (Hashtable)record["Entries"];
				if (personalizable != null && entries != null)
				{
					PersonalizationDictionary state = new PersonalizationDictionary();
					foreach (DictionaryEntry entry in entries)
					{
						state[(string)entry.Key] = (PersonalizationEntry)entry.Value;
					}
					personalizable.Load(state);
				}
			}
			foreach (WebPartZoneBase zone in _zones)
			{
				Renumber(zone, null, 0);
			}
		}

		void Page_SaveStateComplete(object sender, EventArgs e)
		{
			Personalization.Save();
		}

		protected override object SaveControlState()
		{
			return new Pair(_displayMode.Name, _selectedWebPart != null ? _selectedWebPart.ID : null);
		}

		protected override void LoadControlState(object savedState)
		{
			Pair state = (Pair)savedState;
			_displayMode = DisplayModes[(string)state.First] ?? BrowseDisplayMode;
			_selectedWebPart = state.Second != null ? WebParts[(string)state.Second] : null;
		}

		/// <summary>The parts are children of the manager only to keep their IDs; the zones render them.</summary>
		protected override void Render(HtmlTextWriter writer)
		{
		}
	}
}
