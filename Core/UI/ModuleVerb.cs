using System;
using System.Web.UI.WebControls.WebParts;
using System.Web;

namespace WelriNo.Core.UI
{
	/// <summary>
	/// Represents an action relating to a module.
	/// </summary>
	public class ModuleVerb : WebPartVerb
	{
		/// <summary>
		/// Shared no-op server handler. Passing it to the base constructor makes a verb without its
		/// own server handler still render as a postback.
		/// </summary>
		private static WebPartEventHandler NullHandler = new WebPartEventHandler(NullHandlerMethod);
		private Uri _clientHyperlink = null;
		private bool _validate;
		private string _eventArgumentPrefix;

		/// <summary>
		/// Indicates whether this verb is allowed to validate the page
		/// when a user clicks on it.
		/// </summary>
		internal bool Validate
		{
			get
			{
				return _validate;
			}
			set
			{
				_validate = value;
			}
		}

		/// <summary>
		/// Returns a client hyperlink. Returns <see langword="null"/> if a postback should be done.
		/// </summary>
		/// <value>A client hyperlink, or <see langword="null"/></value>
		public Uri ClientHyperlink
		{
			get
			{
				return _clientHyperlink;
			}
		}

		/// <summary>
		/// Returns the postback or hyperlink client script or URI depending on how this
		/// verb is configured. If you need to find out whether this verb actually points
		/// to a postback script, you may use <see cref="System.String.StartsWith"/>.
		/// </summary>
		/// <value>The client script or hyperlink URI</value>
		/// <remarks>
		///		The string returned may start with '__doPostBack('.
		/// </remarks>
		public string PostBackOrHyperlink
		{
			get
			{
				// A hyperlink set through the constructor always wins; otherwise a postback
				// reference is built with the action manager as the event target and the verb ID
				// as the argument.
				string clientLink = null;
				if (this.ClientHyperlink != null)
				{
					clientLink = this.ClientHyperlink.ToString();
				}
				else
				{
					// Requires the current handler to be a PortalPage; any other handler type
					// throws InvalidCastException here.
					PortalPage page = (PortalPage)HttpContext.Current.Handler;
					clientLink = page.ClientScript.GetPostBackClientHyperlink(page.Skin.Portal.ActionManager, ID);
				}
				return clientLink;
			}
		}

		/// <summary>
		/// Returns the default text displayed for this verb.
		/// </summary>
		/// <value>A default verb text, or <see langword="null"/></value>
		protected virtual string DefaultText
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the default description displayed for this verb.
		/// </summary>
		/// <value>A default verb description, or <see langword="null"/></value>
		protected virtual string DefaultDescription
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the text for the <see cref="ModuleVerb"/>.
		/// </summary>
		/// <value>
		///		The text caption that is displayed in an action or element
		///		that invokes the <see cref="WebPartVerb"/> delegate. The default
		///		value is an empty string <see cref="System.String.Empty"/>.
		/// </value>
		/// <remarks>
		///		If no text is available to represent the verb,
		///		a similar result is returned as <see cref="DefaultText"/> if it is not <see langword="null"/> or <see cref="System.String.Empty"/>.
		/// </remarks>
		public override string Text
		{
			get
			{
				string text = base.Text;
				// Both null and an empty string fall back to DefaultText, which may itself be
				// null.
				if (string.IsNullOrEmpty(text))
				{
					text = DefaultText;
				}
				return text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// Gets the description for the <see cref="ModuleVerb"/>.
		/// </summary>
		/// <value>
		///		The description text that is displayed as a ToolTip in the element
		///		that invokes the <see cref="WebPartVerb"/> delegate.
		/// </value>
		/// <remarks>
		///		If no description is provided, a similar result is returned as <see cref="DefaultDescription"/>
		///		if it is not <see langword="null"/> or <see cref="System.String.Empty"/>.
		/// </remarks>
		public override string Description
		{
			get
			{
				string desc = base.Description;
				// Both null and an empty string fall back to DefaultDescription.
				if (string.IsNullOrEmpty(desc))
				{
					desc = DefaultDescription;
				}
				return desc;
			}
			set
			{
				base.Description = value;
			}
		}

		/// <summary>
		/// Gets or sets the event argument prefix that will be appended to the event target (the ID of the hosting module)
		/// of this verb. This is used to distinguish in which control a particular verb is used. Other implmentations can use
		/// this for better feature control.
		/// </summary>
		/// <value>The event argument prefix</value>
		internal string EventArgumentPrefix
		{
			get
			{
				return _eventArgumentPrefix;
			}
			set
			{
				_eventArgumentPrefix = value;
			}
		}

		/// <summary>
		/// For internal use only.
		/// </summary>
		/// <param name="id"></param>
		internal ModuleVerb(string id)
			: base(id, NullHandler)
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="ModuleVerb"/> class to the specified ID and the client script event handler.
		/// </summary>
		/// <param name="id">The uniquely identifying string</param>
		/// <param name="clientClickHandler">The target of the post back</param>
		public ModuleVerb(string id, string clientClickHandler)
			: base(id, clientClickHandler)
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="ModuleVerb"/> class to the specified ID and the server event handler.
		/// </summary>
		/// <param name="id">The uniquely identifying string</param>
		/// <param name="serverClickHandler">The handler for the event</param>
		public ModuleVerb(string id, WebPartEventHandler serverClickHandler)
			: base(id, serverClickHandler)
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="ModuleVerb"/> class to the specified ID and the hyperlink target.
		/// </summary>
		/// <param name="id">The uniquely identifying string</param>
		/// <param name="clientHyperlink">The target of the hyperlink</param>
		public ModuleVerb(string id, Uri clientHyperlink)
			: base(id, NullHandler)
		{
			// The NullHandler passed to the base constructor keeps the verb valid for the base
			// class, while ClientHyperlink decides the rendered link.
			_clientHyperlink = clientHyperlink;
		}

		/// <summary>
		/// Constructs the unique Event Argument string based on the ID of this verb and the event prefix.
		/// </summary>
		/// <param name="moduleID">The ID of the module</param>
		/// <returns>A unique event argument string, or <see cref="String.Empty"/></returns>
		/// <remarks>
		///		If there is no prefix (<see cref="EventArgumentPrefix"/> is <see langword="null"/> or <see cref="String.Empty"/>), this function returns <see cref="String.Empty"/>.
		/// </remarks>
		internal string GetEventArgument(string moduleID)
		{
			// With no prefix the result is empty and the module ID is ignored.
			string retVal = string.Empty;
			if (!string.IsNullOrEmpty(_eventArgumentPrefix))
			{
				retVal = "_";
				// The verb ID is left out when it is empty or equals the prefix ignoring case. For
				// example, prefix "menu", ID "Minimize" and module "m1" give "_menu:Minimize:m1",
				// while prefix "menu" with ID "MENU" gives "_menu:m1".
				if (!string.IsNullOrEmpty(ID)
					&& !string.Equals(ID, _eventArgumentPrefix, StringComparison.InvariantCultureIgnoreCase))
				{
					retVal += _eventArgumentPrefix + ":" + ID + ":" + moduleID;
				}
				else
				{
					retVal += _eventArgumentPrefix + ":" + moduleID;
				}
			}

			return retVal;
		}

		/// <summary>
		/// Intentionally empty. It exists only so that clicking the verb posts back.
		/// </summary>
		private static void NullHandlerMethod(object sender, WebPartEventArgs e)
		{
			/* No code here. This event handler is used to force a postback. */
		}
	}
}
