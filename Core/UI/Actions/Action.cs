using System;

namespace WelriNo.Core.UI.Actions
{
	/// <summary>
	/// Represents an abstract action.
	/// </summary>
	public abstract class Action
	{
		/// <summary>
		/// The ID, scope and name are fixed at construction.
		/// </summary>
		readonly Guid _actionID;
		readonly ActionScope _scope;
		readonly string _friendlyName;
		private Guid? _securityToken = null;
		private string _tag;
		/// <summary>
		/// Stays null until SetPage is called. Subclasses that read Page, such as PostbackAction,
		/// fail before that.
		/// </summary>
		private System.Web.UI.Page _page = null;

		protected System.Web.UI.Page Page
		{
			get
			{
				return _page;
			}
		}

		internal void SetPage(System.Web.UI.Page page)
		{
			_page = page;
		}

		/// <summary>
		/// Gets the client hyperlink.
		/// </summary>
		/// <value>Usually either a client script or a URI, drepending on the
		/// implementation provided.</value>
		public abstract string ClientHyperlink
		{
			// Implementations return a value suitable for an href.
			get;
		}

		/// <summary>
		/// Gets the client script.
		/// </summary>
		/// <value>A client script method by which this action is executed.</value>
		public abstract string ClientScript
		{
			// Implementations return inline script suitable for an event attribute.
			get;
		}

		/// <summary>
		/// Gets the action scope.
		/// </summary>
		/// <value>The scope to which this action is accessible. For example,
		/// an action may be defined by <see cref="ActionScope.Portal"/> only. This
		/// makes the action accessible for all pages in that portal.</value>
		public ActionScope Scope
		{
			get
			{
				return _scope;
			}
		}

		/// <summary>
		/// Gets the friendly name of this action. This name is supposed to give the
		/// end-user an indication to what this action actually does.
		/// </summary>
		public string FriendlyName
		{
			get
			{
				return _friendlyName;
			}
		}

		/// <summary>
		/// Gets the unique ID of this action.
		/// </summary>
		public Guid ActionID
		{
			get
			{
				return _actionID;
			}
		}

		/// <summary>
		/// Gets or sets a security token for this action.
		/// </summary>
		public Guid? SecurityToken
		{
			get
			{
				return _securityToken;
			}
			set
			{
				_securityToken = value;
			}
		}

		public string Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Action"/> class.
		/// </summary>
		/// <param name="actionID">The ID of the action.</param>
		/// <param name="friendlyName">Thec name of the action.</param>
		/// <param name="scope">The scope of this action.</param>
		public Action(Guid actionID, string friendlyName, ActionScope scope)
		{
			_actionID = actionID;
			_scope = scope;
			_friendlyName = friendlyName;
		}
	}
}
