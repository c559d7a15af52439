using System;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI;

namespace WelriNo.Core.UI.Actions
{
	/// <summary>
	/// Represents an action that will cause a server handler to be executed.
	/// </summary>
	/// <remarks>This action only works when the target page is a <see cref="PortalPage"/>.</remarks>
	public class PostbackAction : Action
	{
		/// <summary>
		/// The handler is only stored here; the ActionManager postback target is responsible for
		/// calling it.
		/// </summary>
		readonly WebPartEventHandler _handler;

		/// <summary>
		/// Gets the event handler to launch.
		/// </summary>
		public WebPartEventHandler Handler
		{
			get
			{
				return _handler;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PostbackAction"/> class.
		/// </summary>
		/// <param name="actionID">The ID of the action.</param>
		/// <param name="friendlyName">The name of the action.</param>
		/// <param name="scope">The scope of the action.</param>
		/// <param name="handler">The event handler to launch.</param>
		public PostbackAction(Guid actionID, string friendlyName, ActionScope scope, WebPartEventHandler handler)
			: base(actionID, friendlyName, scope)
		{
			_handler = handler;
		}

		/// <summary>
		/// Gets the client hyperlink.
		/// </summary>
		public override string ClientHyperlink
		{
			get
			{
				// The event argument is scope and braced GUID, for example "Page:{E41BD023-...}".
				// The ActionManager must parse this same format.
				return Page.ClientScript.GetPostBackClientHyperlink(
					((PortalPage)Page).Skin.Portal.ActionManager,
					Scope.ToString() + ":" + ActionID.ToString("B"));
			}
		}

		/// <summary>
		/// Gets a client script that executes the server event relating to this action.
		/// </summary>
		public override string ClientScript
		{
			get
			{
				// Same event argument as ClientHyperlink, returned as a script call instead of a
				// "javascript:" URL.
				return Page.ClientScript.GetPostBackEventReference(
					((PortalPage)Page).Skin.Portal.ActionManager,
					Scope.ToString() + ":" + ActionID.ToString("B"));
			}
		}
	}
}
