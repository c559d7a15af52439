/*
 * Loads a portal by name or by one of its page IDs, and saves a portal's settings through the
 * portal provider. With initializeReferences true, CreatePortalInternal also fills the portal's
 * skin and every page, passing the flag down so those pages get their skins and containers and the
 * skins get their containers.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls.WebParts;
using WelriNo.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Schema;

namespace WelriNo.Process
{
	public static class PortalController
	{
		public static Portal GetPortalByName(string portalName)
		{
			return GetPortalByName(portalName, false);
		}

		public static Portal GetPortalByName(string portalName, bool initializeReferences)
		{
			Portal portal = null;

			using (IDataReader reader = ControllerUtils.PortalProvider.GetPortal(portalName))
			{
				if (reader.Read())
				{
					portal = CreatePortalInternal(reader, initializeReferences);
				}
			}

			return portal;
		}

		public static Portal GetPortalByPageID(int pageID)
		{
			return GetPortalByPageID(pageID, false);
		}

		/// <summary>
		/// Makes two provider calls: the page ID is first mapped to a portal name, then the portal
		/// is loaded by that name.
		/// </summary>
		public static Portal GetPortalByPageID(int pageID, bool initializeReferences)
		{
			string portalName = GetPortalNameByPageID(pageID);
			return GetPortalByName(portalName, initializeReferences);
		}

		public static string GetPortalNameByPageID(int pageID)
		{
			return ControllerUtils.PortalProvider.GetPortalNameByPageID(pageID);
		}

		public static void UpdatePortal(Portal portal)
		{
			Guid newTimestamp;
			// The portal is identified by Name, which is not itself updated; the Timestamp is sent
			// and replaced as in PageController.UpdatePage.
			ControllerUtils.PortalProvider.UpdatePortal(portal.Name, portal.Title, portal.Copyright, portal.Description, portal.SecurityToken, portal.Skin != null ? portal.Skin.Name : null, portal.LogoResourceID, portal.StylesheetResourceID, portal.Timestamp, out newTimestamp);
			portal.Timestamp = newTimestamp;
		}

		private static Portal CreatePortalInternal(IDataReader reader, bool initializeReferences)
		{
			Portal portal = (Portal) ObjectFactory.CreateFilledObject(typeof(Portal), reader, ControllerUtils.PortalProvider.ConstructorMap);

			if (initializeReferences)
			{
				portal.Skin = SkinController.GetSkinByPortal(portal, initializeReferences);
				portal.Pages = PageController.GetPagesByPortal(portal, initializeReferences);
			}

			return portal;
		}
	}
}
