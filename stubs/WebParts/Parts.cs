// Stand-in for the ASP.NET Web Parts framework, which Mono lacks: parts and the interfaces parts' controls implement.
namespace System.Web.UI.WebControls.WebParts
{
	public interface IWebActionable
	{
		WebPartVerbCollection Verbs { get; }
	}

	public interface IWebEditable
	{
		EditorPartCollection CreateEditorParts();
		object WebBrowsableObject { get; }
	}

	/// <summary>A control whose state is kept in personalization.</summary>
	public interface IPersonalizable
	{
		bool IsDirty { get; }
		void Load(PersonalizationDictionary state);
		void Save(PersonalizationDictionary state);
	}

	public abstract class Part : Panel, INamingContainer
	{
		public virtual string Title { get; set; }
		public virtual string Description { get; set; }
		public virtual PartChromeType ChromeType { get; set; }

		/// <summary>Kept in view state, so an editor part's collapsed state survives postbacks.</summary>
		public virtual PartChromeState ChromeState
		{
			get { object o = ViewState["ChromeState"]; return o == null ? PartChromeState.Normal : (PartChromeState)o; }
			set { ViewState["ChromeState"] = value; }
		}

		public string DisplayTitle
		{
			get { return string.IsNullOrEmpty(Title) ? "Untitled" : Title; }
		}

		protected WebPartManager WebPartManager
		{
			get { return Page == null ? null : WebPartManager.GetCurrentWebPartManager(Page); }
		}
	}

	public abstract class WebPart : Part, IWebActionable, IWebEditable
	{
		protected WebPart()
		{
			IsStatic = true;
			AllowClose = AllowEdit = AllowMinimize = AllowZoneChange = true;
		}

		public WebPartZoneBase Zone { get; internal set; }
		public int ZoneIndex { get; internal set; }
		public bool IsClosed { get; internal set; }

		/// <summary>False once the manager added the part, or restored it from personalization.</summary>
		public bool IsStatic { get; internal set; }

		public bool AllowClose { get; set; }
		public bool AllowEdit { get; set; }
		public bool AllowMinimize { get; set; }
		public bool AllowZoneChange { get; set; }
		public string AuthorizationFilter { get; set; }
		public string TitleUrl { get; set; }

		/// <summary>The shared record the part was restored from (null for a part the user added or a new one).</summary>
		internal System.Collections.Hashtable SharedRecord;
		internal bool UserOwned;

		public virtual WebPartVerbCollection Verbs
		{
			get { return new WebPartVerbCollection(); }
		}

		public virtual EditorPartCollection CreateEditorParts()
		{
			return new EditorPartCollection();
		}

		public virtual object WebBrowsableObject
		{
			get { return this; }
		}
	}

	/// <summary>Wraps a control that is not a <see cref="WebPart"/> so that it can live in a zone.</summary>
	public class GenericWebPart : WebPart
	{
		readonly Control _childControl;

		protected internal GenericWebPart(Control control)
		{
			_childControl = control;
			Controls.Add(control);
		}

		public Control ChildControl { get { return _childControl; } }

		public override WebPartVerbCollection Verbs
		{
			get
			{
				IWebActionable actionable = _childControl as IWebActionable;
				return actionable != null ? actionable.Verbs : base.Verbs;
			}
		}

		public override EditorPartCollection CreateEditorParts()
		{
			IWebEditable editable = _childControl as IWebEditable;
			return editable != null ? editable.CreateEditorParts() : base.CreateEditorParts();
		}

		public override object WebBrowsableObject
		{
			get
			{
				IWebEditable editable = _childControl as IWebEditable;
				return editable != null ? editable.WebBrowsableObject : _childControl;
			}
		}
	}

	public abstract class EditorPart : Part
	{
		public WebPart WebPartToEdit { get; internal set; }

		public abstract bool ApplyChanges();
		public abstract void SyncChanges();
	}

	public abstract class CatalogPart : Part
	{
		public abstract WebPartDescriptionCollection GetAvailableWebPartDescriptions();
		public abstract WebPart GetWebPart(WebPartDescription description);
	}

	public class WebPartDescription
	{
		readonly string _id;
		readonly string _title;

		public WebPartDescription(WebPart part)
		{
			_id = part.ID;
			_title = part.Title;
		}

		public string ID { get { return _id; } }
		public string Title { get { return _title; } }
	}
}
