/*
 * Loads container definitions from the container definition provider: a list of all of them, or a
 * single one chosen by name, by a skin's name or by a page's ID. Every lookup sends its rows
 * through CreateContainerSettingsInternal, which builds each ContainerSettings from the current
 * reader row using the provider's ConstructorMap.
 */
using System.Collections.Generic;
using System.Data;
using WelriNo.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Schema;

namespace WelriNo.Process
{
	public static class ContainerController
	{
		public static List<ContainerSettings> GetContainers()
		{
			List<ContainerSettings> retList = new List<ContainerSettings>();
			using (IDataReader reader = ControllerUtils.ContainerDefinitionProvider.GetContainerDefinitions())
			{
				while (reader.Read())
				{
					retList.Add(CreateContainerSettingsInternal(reader));
				}
			}
			return retList;
		}

		public static ContainerSettings GetContainerByName(string name)
		{
			ContainerSettings retval = null;

			using (IDataReader reader = ControllerUtils.ContainerDefinitionProvider.GetContainerDefinition(name))
			{
				// The single-item lookups read only the first row and return null when the
				// provider returns none; any extra rows are ignored.
				if (reader.Read())
				{
					retval = CreateContainerSettingsInternal(reader);
				}
			}

			return retval;
		}

		/// <summary>
		/// Only skin.Name is sent, so skin must not be null, and the skin's other settings play no
		/// part in the lookup.
		/// </summary>
		public static ContainerSettings GetContainerBySkin(SkinSettings skin)
		{
			ContainerSettings retval = null;

			using (IDataReader reader = ControllerUtils.ContainerDefinitionProvider.GetContainerDefinitionBySkinName(skin.Name))
			{
				if (reader.Read())
				{
					retval = CreateContainerSettingsInternal(reader);
				}
			}

			return retval;
		}

		public static ContainerSettings GetContainerByPage(Page page)
		{
			ContainerSettings retval = null;

			// page.ID is read here, so page must not be null.
			using (IDataReader reader = ControllerUtils.ContainerDefinitionProvider.GetContainerDefinitionByPageID(page.ID))
			{
				if (reader.Read())
				{
					retval = CreateContainerSettingsInternal(reader);
				}
			}

			return retval;
		}

		private static ContainerSettings CreateContainerSettingsInternal(IDataReader reader)
		{
			return (ContainerSettings)ObjectFactory.CreateFilledObject(typeof(ContainerSettings), reader, ControllerUtils.ContainerDefinitionProvider.ConstructorMap);
		}
	}
}
