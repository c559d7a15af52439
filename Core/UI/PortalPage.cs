using System;
using System.Web.UI;
using WelriNo.Core.UI.ModuleContainer;
using System.Web.UI.WebControls;
using WelriNo.Core.Security;
using System.Web.Security;
using WelriNo.Core.Utils;
using WelriNo.Core.UI.Actions;
using Action = WelriNo.Core.UI.Actions.Action;
using System.Collections.Generic;
using System.Web.UI.WebControls.WebParts;

namespace WelriNo.Core.UI
{
	/// <summary>
	/// Represents the base page of WelriNo. This class controls the main interface between
	/// the modules and the page itself.
	/// </summary>
	public class PortalPage : Page, IActionProvider
	{
		#region Private Members
		/// <summary>
		/// Fixed ID, so postbacks of the "Add modules" action resolve to the same action on every
		/// request.
		/// </summary>
		readonly Guid _addModulesActionID = new Guid("{E41BD023-6F72-441d-92C1-6B4BA4A2DBB0}");

		/// <summary>
		/// Builds a new list on each read. Its single page-scoped action switches the module
		/// manager to catalog mode.
		/// </summary>
		List<Action> WelriNo.Core.UI.Actions.IActionProvider.Actions
		{
			get
			{
				List<Action> retVal = new List<Action>();
				PostbackAction addAction = new PostbackAction(_addModulesActionID, "Add modules", ActionScope.Page,
					new WebPartEventHandler(AddModulesVerb_Click));
				retVal.Add(addAction);
				return retVal;
			}
		}

		void AddModulesVerb_Click(object sender, WebPartEventArgs e)
		{
			this.ModuleManager.DisplayMode = WebPartManager.CatalogDisplayMode;
		}
		#endregion Private Members

		/// <summary>
		/// Returns the module manager.
		/// </summary>
		/// <value>The current <see cref="ModuleManager"/>.</value>
		public ModuleManager ModuleManager
		{
			get
			{
				return Skin.Portal.ModuleManager;
			}
		}

		/// <summary>
		/// Returns the container manager.
		/// </summary>
		/// <value>The current <see cref="ContainerManager"/>.</value>
		public ContainerManager ContainerManager
		{
			get
			{
				return Skin.Portal.ContainerManager;
			}
		}

		/// <summary>
		/// Returns the skin master page.
		/// </summary>
		public SkinMasterPage Skin
		{
			get
			{
				return (SkinMasterPage)this.Master;
			}
		}

		#region Protected Methods
		/// <summary>
		/// Raises the PreInit event. In this method, the master page of the current skin is assigned.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPreInit(EventArgs e)
		{
			// Must be assigned in PreInit, because ASP.NET does not allow changing the master page
			// after this stage.
			this.MasterPageFile = FolderManager.GetSkinVirtualPath(_WelriNo.CurrentSkin);
			base.OnPreInit(e);
		}

		/// <summary>
		/// Raises the <see cref="Load"/> event. In this method, the text of the
		/// <see cref="P:System.Web.UI.Page.Title">Title</see> property is assembled.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> instance that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			/* The page ActionProvider */
			this.Skin.Portal.ActionManager.RegisterProvider(this);

			/* Adjust the page title */
			string formattedTitle = _WelriNo.CurrentPortal.Title;
			// Gives a title of "Untitled" when the portal has none, or "Portal - Page" when the
			// current page has a title.
			if (string.IsNullOrEmpty(formattedTitle))
			{
				formattedTitle = "Untitled";
			}
			if (_WelriNo.CurrentPortal.CurrentPage != null)
			{
				string title = _WelriNo.CurrentPortal.CurrentPage.Title;
				if (!string.IsNullOrEmpty(title))
				{
					formattedTitle = formattedTitle + " - " + title;
				}
			}

			this.Title = formattedTitle;
			base.OnLoad(e);
		}

		/// <summary>
		/// Raises the <see cref="E:Init">Init</see> event. In this method, access to the 
		/// <see cref="M:WelriNo.Core.UI.PortalPage.ContainerManager" />
		/// and <see cref="M:WelriNo.Core.UI.PortalPage.ModuleManager" /> properties are granted, but first the zones
		/// for displaying module's is made. The zones are named LeftZone, CenterZone and RightZone.
		/// </summary>
		/// <remarks>The zones are created in the <see cref="Init"/> event.</remarks>
		/// <param name="e">The event data.</param>
		protected override void OnInit(EventArgs e)
		{
			// The login control is injected only for anonymous users on the root page, and only
			// when the skin asks for it.
			if (Request.IsAuthenticated == false && Skin.InjectLoginControl 
				&& _WelriNo.CurrentPortal.CurrentPage == _WelriNo.CurrentPortal.RootPage)
			{
				Login login = new Login();
				login.ID = "LoginModule";
				Control loginZone = Skin.LoginControlZone;
				// Falls back to the left zone when the skin defines no dedicated login zone.
				if (loginZone == null)
				{
					loginZone = Skin.LeftZone;
				}
				loginZone.Controls.Add(login);
			}

			//Add event handlers
			this.ModuleManager.WebPartClosing +=
				   new WebPartCancelEventHandler(WebPartManager_WebPartClosing);
			this.ModuleManager.AuthorizeWebPart +=
				new WebPartAuthorizationEventHandler(WebPartManager_AuthorizeWebPart);

			// A "ctl" query value switches the page into action-panel mode, which shows the action
			// zone instead of the module zones.
			if (Request.QueryString["ctl"] == null)
			{
				// Without a current page no zones are created, because the zone IDs depend on the
				// page ID.
				if (_WelriNo.CurrentPortal.CurrentPage != null)
				{
					LoadContainerZones(Skin);
				}
			}
			else
			{
				LoadActionZone();
			}
			base.OnInit(e);
		}

		void LoadContainerZones(SkinMasterPage skin)
		{
			/* Create the zones */
			ContainerZone left = new ContainerZone();
			left.ID = this.GetContainerZoneID(ContainerZones.LeftZone);
			left.HeaderText = "Left Zone";
			left.Width = new Unit(100, UnitType.Percentage);
			left.EditVerb.Text = "Module Settings";

			ContainerZone center = new ContainerZone();
			center.ID = this.GetContainerZoneID(ContainerZones.CenterZone);
			center.HeaderText = "Center Zone";
			center.Width = new Unit(100, UnitType.Percentage);
			center.EditVerb.Text = "Module Settings";

			ContainerZone right = new ContainerZone();
			right.ID = this.GetContainerZoneID(ContainerZones.RightZone);
			right.HeaderText = "Right Zone";
			right.Width = new Unit(100, UnitType.Percentage);
			right.EditVerb.Text = "Module Settings";

			skin.LeftZone.Controls.Add(left);
			skin.CenterZone.Controls.Add(center);
			skin.RightZone.Controls.Add(right);
		}

		void LoadActionZone()
		{
			ActionZone actionZone = new ActionZone();
			actionZone.ID = "_actionZone";
			actionZone.Width = new Unit(100, UnitType.Percentage);
			Skin.CenterZone.Controls.Add(actionZone);
		}

		string GetContainerZoneID(ContainerZones zone)
		{
			// For example, page 7 gives "Page7_LeftZone". Zone IDs are unique per page, so
			// personalization does not mix between pages.
			return string.Format("Page{0}_{1}", _WelriNo.CurrentPortal.CurrentPage.ID, zone.ToString());
		}
		#endregion Protected Methods

		#region WEBPART EVENT HANDLERS

		/// <summary>
		/// Occurs when a <see cref="WebPart">WebPart control</see> is being closed (removed from the zone). This method
		/// simply ensures that the module cannot be closed if the editing process is active.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event data.</param>
		private void WebPartManager_WebPartClosing(
			object sender, WebPartCancelEventArgs e)
		{
			// Closing modules is blocked while an action panel is open.
			if (Request.QueryString["ctl"] != null)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Occurs after the <see cref="P:WelriNo.Core.UI.ModuleManager.WebParts">WebParts</see> collection has been populated
		/// and unauthorized WebPart controls have been removed.
		/// </summary>
		/// <param name="sender">The object that triggers the event.</param>
		/// <param name="e">A <see cref="T:System.Web.UI.WebControls.WebParts.WebPartAuthorizationEventArgs" /> that contains the event data.</param>
		private void WebPartManager_AuthorizeWebPart(
			object sender, WebPartAuthorizationEventArgs e)
		{
			/* Check if the module is authorized through the module manager */
			bool authorized = false;
			// An empty filter or an administrator always authorizes the module.
			if (string.IsNullOrEmpty(e.AuthorizationFilter) || Security.Security.IsCurrentUserAdministrator)
			{
				authorized = true;
			}
			else
			{
				// The filter is a list of role names separated by semicolons. Matching any one
				// role is enough, and the names are not trimmed.
				foreach (string role in e.AuthorizationFilter.Split(';'))
				{
					if (Roles.IsUserInRole(role))
					{
						authorized = true;
						break;
					}
				}
			}
			e.IsAuthorized = authorized;
		}
		#endregion WEBPART EVENT HANDLERS
	}
}
