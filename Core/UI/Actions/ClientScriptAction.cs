using System;

namespace WelriNo.Core.UI.Actions
{
	/// <summary>
	/// Represents an action that will relay a client script to the client
	/// page, depending on the script provided.
	/// </summary>
	/// <remarks>Only recommended for client-side only functionality.</remarks>
	public class ClientScriptAction : Action
	{
		/// <summary>
		/// The script is used as given, with no escaping or validation.
		/// </summary>
		string _handler;

		/// <summary>
		/// Gets the client handler.
		/// </summary>
		public string ClientHandler
		{
			get
			{
				return _handler;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClientScriptAction"/> class.
		/// </summary>
		/// <param name="actionID">The ID of the action.</param>
		/// <param name="friendlyName">The name of the action.</param>
		/// <param name="scope">The action scope.</param>
		/// <param name="clientHandler">The client script handler.</param>
		public ClientScriptAction(Guid actionID, string friendlyName, ActionScope scope, string clientHandler)
			: base(actionID, friendlyName, scope)
		{
			_handler = clientHandler;
		}

		/// <summary>
		/// Gets the client hyperlink.
		/// </summary>
		/// <remarks>In this implementation, a single "javascript:" is prepended
		/// to the <see cref="ClientHandler"/>.</remarks>
		public override string ClientHyperlink
		{
			get
			{
				// A null handler gives just "javascript:".
				return "javascript:" + _handler;
			}
		}

		/// <summary>
		/// Gets the client script.
		/// </summary>
		/// <remarks>This rpoerty returns the <see cref="ClientHandler"/> only.</remarks>
		public override string ClientScript
		{
			get
			{
				// Returns the raw handler, which can be null.
				return _handler;
			}
		}
	}
}
