/*
 * Loads, creates, updates and deletes pages through the page provider. When initializeReferences
 * is true, each loaded page also gets its skin and container from SkinController and
 * ContainerController, and the flag is passed on so the skin's own container is filled too. The
 * overloads without the flag default it to false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls.WebParts;
using WelriNo.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Schema;

namespace WelriNo.Process
{
	public static class PageController
	{
		public static List<Page> GetPagesByPortal(Portal portal)
		{
			return GetPagesByPortal(portal, false);
		}

		public static List<Page> GetPagesByPortal(Portal portal, bool initializeReferences)
		{
			List<Page> retval = new List<Page>();

			using (IDataReader reader = ControllerUtils.PageProvider.GetPagesByPortalName(portal.Name))
			{
				while (reader.Read())
				{
					Page page = CreatePageInternal(reader, initializeReferences);
					retval.Add(page);
				}
			}

			return retval;
		}

		public static Page GetPageByID(int pageID)
		{
			return GetPageByID(pageID, false);
		}

		public static Page GetPageByID(int pageID, bool initializeReferences)
		{
			Page page = null;

			using (IDataReader reader = ControllerUtils.PageProvider.GetPage(pageID))
			{
				if (reader.Read())
				{
					page = CreatePageInternal(reader, initializeReferences);
				}
			}

			return page;
		}

		public static Page CreatePage(Page page, Portal portal)
		{
			int id;
			Guid newTimestamp;				
			// The provider reports the new ID and Timestamp through out parameters, which are
			// written into the passed page; that same instance is returned. Skin and container are
			// stored by name, or null when unset.
			ControllerUtils.PageProvider.CreatePage(page.Title, page.DisplayInMenus, page.HideWhenLoggedIn, page.SecurityToken, portal.Name, page.ParentID, page.Skin != null ? page.Skin.Name : null, page.Container != null ? page.Container.Name : null, out id, out newTimestamp);
						
			page.ID = id;
			page.Timestamp = newTimestamp;
			return page;
		}

		public static Page UpdatePage(Page page)
		{
			Guid newTimestamp;
			// The current Timestamp goes to the provider and is then replaced with the one it
			// returns, so a later update or delete on this object sends the newer value.
			ControllerUtils.PageProvider.UpdatePage(page.ID, page.Title, page.DisplayInMenus, page.HideWhenLoggedIn, page.SecurityToken, page.ParentID, page.Skin != null ? page.Skin.Name : null, page.Container != null ? page.Container.Name : null, page.Timestamp, out newTimestamp);
			page.Timestamp = newTimestamp;
			return page;
		}

		public static void DeletePage(Page page)
		{
			ControllerUtils.PageProvider.DeletePage(page.ID, page.Timestamp);

			// delete any personalization data for the page
			string path = string.Format("/{0}/Default.aspx", page.ID);
			// Runs only after the provider's delete returns without throwing, so a failed delete
			// leaves personalization in place; for example, page 42 resets shared state for
			// /42/Default.aspx.
			PersonalizationAdministration.Provider.ResetState(PersonalizationScope.Shared, new string[] { path }, null);
		}

		private static Page CreatePageInternal(IDataReader reader, bool initializeReferences)
		{
			Page page = (Page)ObjectFactory.CreateFilledObject(typeof(Page), reader, ControllerUtils.PageProvider.ConstructorMap);

			if (initializeReferences)
			{
				page.Skin = SkinController.GetSkinByPage(page, initializeReferences);
				page.Container = ContainerController.GetContainerByPage(page);
			}

			return page;
		}
	}
}
