// Stand-in for the ASP.NET Web Parts framework, which Mono lacks: verbs, their event arguments and handlers.
using System.ComponentModel;

namespace System.Web.UI.WebControls.WebParts
{
	public delegate void WebPartEventHandler(object sender, WebPartEventArgs e);
	public delegate void WebPartCancelEventHandler(object sender, WebPartCancelEventArgs e);
	public delegate void WebPartAuthorizationEventHandler(object sender, WebPartAuthorizationEventArgs e);

	/// <summary>An action on a part or zone; text, description, enabled and visible live in view state.</summary>
	public class WebPartVerb : IStateManager
	{
		readonly string _id;
		readonly WebPartEventHandler _serverClickHandler;
		readonly string _clientClickHandler;
		readonly StateBag _viewState = new StateBag();

		internal WebPartVerb(string id)
		{
			_id = id;
		}

		/// <summary>
		/// ASP.NET also has Checked and ImageUrl properties and a constructor taking both a server
		/// and a client click handler, which this class lacks.
		/// </summary>
		public WebPartVerb(string id, WebPartEventHandler serverClickHandler)
			: this(id)
		{
			_serverClickHandler = serverClickHandler;
		}

		public WebPartVerb(string id, string clientClickHandler)
			: this(id)
		{
			_clientClickHandler = clientClickHandler;
		}

		public string ID { get { return _id; } }
		public WebPartEventHandler ServerClickHandler { get { return _serverClickHandler; } }
		public string ClientClickHandler { get { return _clientClickHandler; } }

		public virtual string Text
		{
			get { return (string)_viewState["Text"] ?? string.Empty; }
			set { _viewState["Text"] = value; }
		}

		public virtual string Description
		{
			get { return (string)_viewState["Description"] ?? string.Empty; }
			set { _viewState["Description"] = value; }
		}

		public bool Enabled
		{
			get { object o = _viewState["Enabled"]; return o == null || (bool)o; }
			set { _viewState["Enabled"] = value; }
		}

		public bool Visible
		{
			get { object o = _viewState["Visible"]; return o == null || (bool)o; }
			set { _viewState["Visible"] = value; }
		}

		bool IStateManager.IsTrackingViewState { get { return ((IStateManager)_viewState).IsTrackingViewState; } }
		void IStateManager.TrackViewState() { ((IStateManager)_viewState).TrackViewState(); }
		object IStateManager.SaveViewState() { return ((IStateManager)_viewState).SaveViewState(); }
		void IStateManager.LoadViewState(object state) { ((IStateManager)_viewState).LoadViewState(state); }
	}

	public class WebPartEventArgs : EventArgs
	{
		readonly WebPart _webPart;

		public WebPartEventArgs(WebPart webPart)
		{
			_webPart = webPart;
		}

		public WebPart WebPart { get { return _webPart; } }
	}

	public class WebPartCancelEventArgs : CancelEventArgs
	{
		readonly WebPart _webPart;

		public WebPartCancelEventArgs(WebPart webPart)
		{
			_webPart = webPart;
		}

		public WebPart WebPart { get { return _webPart; } }
	}

	/// <summary>Asks whether a part may be added to the page; <see cref="IsAuthorized"/> starts true.</summary>
	public class WebPartAuthorizationEventArgs : EventArgs
	{
		readonly string _authorizationFilter;

		public WebPartAuthorizationEventArgs(string authorizationFilter)
		{
			_authorizationFilter = authorizationFilter;
			IsAuthorized = true;
		}

		public string AuthorizationFilter { get { return _authorizationFilter; } }
		public bool IsAuthorized { get; set; }
	}

	public class WebPartVerbsEventArgs : EventArgs
	{
		WebPartVerbCollection _verbs;

		public WebPartVerbCollection Verbs
		{
			get { return _verbs ?? (_verbs = new WebPartVerbCollection()); }
			set { _verbs = value; }
		}
	}
}
