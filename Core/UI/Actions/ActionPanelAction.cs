/*
 * Builds an action that links to the current portal page with the action ID, in "B" format, under
 * "ctl" and any tag under "tag"; a "ctl" value makes PortalPage show its action zone. The client
 * script navigates to that same link.
 */
using System;
using WelriNo.Core.Utils;
using WelriNo.FriendlyUrls;
using System.Collections.Specialized;

namespace WelriNo.Core.UI.Actions
{
	public class ActionPanelAction : Action
	{
		public ActionPanelAction(Guid actionID, string friendlyName, ActionScope scope)
			: base(actionID, friendlyName, scope)
		{
		}

		public override string ClientHyperlink
		{
			get
			{
				NameValueCollection pars = new NameValueCollection();
				pars.Add("ctl", this.ActionID.ToString("B"));
				if (this.Tag != null)
				{
					pars.Add("tag", this.Tag);
				}
				// A null page ID is passed when the portal has no current page.
				return UrlRewriter.Instance.CreateFriendlyRelativePath(_WelriNo.CurrentPortal.Name,
					_WelriNo.CurrentPortal.CurrentPage == null ? (int?)null : _WelriNo.CurrentPortal.CurrentPage.ID, pars);
			}
		}

		/// <summary>
		/// Gets the client script.
		/// </summary>
		/// <value>A client script method by which this action is executed.</value>
		public override string ClientScript
		{
			get
			{
				return string.Format("document.location.href = '{0}';", this.ClientHyperlink);
			}
		}
	}
}
