/*
 * Loads skin definitions for a portal, by name, by portal or by page, building each through
 * CreateSkinSettings, which can also attach the skin's container. Every lookup catches
 * FunctionalException: the list method then returns an empty list and the single lookups return
 * null, the same as when no row is found.
 */
using System.Collections.Generic;
using System.Data;
using WelriNo.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Logging;
using WelriNo.Schema;

namespace WelriNo.Process
{
	public static class SkinController
	{
		public static List<SkinSettings> GetSkins(string portalName)
		{
			return GetSkins(portalName, false);
		}

		public static List<SkinSettings> GetSkins(string portalName, bool initializeReferences)
		{
			List<SkinSettings> retval = new List<SkinSettings>();

			try
			{
				using(IDataReader reader = ControllerUtils.SkinDefinitionProvider.GetSkinDefinitions(portalName))
				{
					while (reader.Read())
					{
						SkinSettings skin = CreateSkinSettings(reader, initializeReferences);
						retval.Add(skin);

					}
				}
			}
			catch (FunctionalException)
			{
				// The rows read before the failure are dropped, so the list is empty as promised.
				retval.Clear();
			}

			return retval;
		}

		public static SkinSettings GetSkinByName(string skinName)
		{
			return GetSkinByName(skinName, false);
		}

		public static SkinSettings GetSkinByName(string skinName, bool initializeReferences)
		{
			SkinSettings retval = null;

			try
			{
				// Because CreateSkinSettings runs inside the try, a FunctionalException raised by
				// the container lookup also discards the skin.
				using(IDataReader reader = ControllerUtils.SkinDefinitionProvider.GetSkinDefinition(skinName))
				{
					if (reader.Read())
					{
						retval = CreateSkinSettings(reader, initializeReferences);
					}
				}
			}
			catch (FunctionalException)
			{
			}

			return retval;
		}

		public static SkinSettings GetSkinByPortal(Portal portal)
		{
			return GetSkinByPortal(portal, false);
		}

		public static SkinSettings GetSkinByPortal(Portal portal, bool initializeReferences)
		{
			SkinSettings retval = null;

			try
			{
				// Only portal.Name is sent, so portal must not be null; a null result can mean
				// either no skin row or a FunctionalException, and callers cannot tell which.
				using(IDataReader reader = ControllerUtils.SkinDefinitionProvider.GetSkinDefinitionByPortalName(portal.Name))
				{
					if (reader.Read())
					{
						retval = CreateSkinSettings(reader, initializeReferences);
					}
				}
			}
			catch (FunctionalException)
			{
			}

			return retval;
		}

		public static SkinSettings GetSkinByPage(Page page)
		{
			return GetSkinByPage(page, false);
		}

		/// <summary>
		/// PageController calls this with its own flag, so a page loaded with references gets a
		/// skin that carries its container.
		/// </summary>
		public static SkinSettings GetSkinByPage(Page page, bool initializeReferences)
		{
			SkinSettings retval = null;

			try
			{
				using(IDataReader reader = ControllerUtils.SkinDefinitionProvider.GetSkinDefinitionByPageID(page.ID))
				{
					if (reader.Read())
					{
						retval = CreateSkinSettings(reader, initializeReferences);
					}
				}
			}
			catch (FunctionalException)
			{
			}

			return retval;
		}

		/// <summary>
		/// The container is looked up by this skin's name only when initializeReferences is true;
		/// otherwise this method does not set Container.
		/// </summary>
		private static SkinSettings CreateSkinSettings(IDataReader reader, bool initializeReferences)
		{
			SkinSettings skin = (SkinSettings) ObjectFactory.CreateFilledObject(typeof (SkinSettings), reader, ControllerUtils.SkinDefinitionProvider.ConstructorMap);

			if (initializeReferences)
			{
				skin.Container = ContainerController.GetContainerBySkin(skin);
			}

			return skin;
		}
	}
}
