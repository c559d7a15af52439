using System;
using System.Web;

namespace WelriNo.Core.UI.Actions
{
	/// <summary>
	/// Represents an action that will redirect the user to a new website
	/// when using the client script.
	/// </summary>
	public class HyperlinkAction : Action
	{
		readonly Uri _targetUri;

		/// <summary>
		/// Gets the target URI.
		/// </summary>
		public Uri TargetUri
		{
			get
			{
				return _targetUri;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HyperlinkAction"/> class.
		/// </summary>
		/// <param name="actionID">The ID of the action.</param>
		/// <param name="friendlyName">The name of the action.</param>
		/// <param name="scope">The scope of the action.</param>
		/// <param name="targetUri">The URI to redirect to.</param>
		public HyperlinkAction(Guid actionID, string friendlyName, ActionScope scope, Uri targetUri)
			: base(actionID, friendlyName, scope)
		{
			_targetUri = targetUri;
		}

		/// <summary>
		/// Gets a client hyperlink to the <see cref="TargetUri"/>.
		/// </summary>
		public override string ClientHyperlink
		{
			get
			{
				// Throws NullReferenceException if the action was built with a null URI.
				return _targetUri.ToString();
			}
		}

		/// <summary>
		/// Gets a client script redirecting to the <seealso cref="TargetUri"/>.
		/// </summary>
		public override string ClientScript
		{
			get
			{
				// The URI is inserted inside single quotes without escaping, so a quote in the URI
				// ends the script string.
				return string.Format("document.location.href = '{0}';", _targetUri);
			}
		}
	}
}
