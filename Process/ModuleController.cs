/*
 * Reads every module definition row through ControllerUtils.ModuleDefinitionProvider and turns
 * each row into a ModuleSettings with ObjectFactory, using that provider's constructor map.
 */
using System.Collections.Generic;
using System.Data;
using WelriNo.DataAccess;
using WelriNo.DataUtils;
using WelriNo.Schema;

namespace WelriNo.Process
{
	/// <summary>
	/// Loads every module definition; there is no portal filter.
	/// </summary>
	public static class ModuleController
	{
		public static List<ModuleSettings> GetModules()
		{
			List<ModuleSettings> retval = new List<ModuleSettings>();
			// The reader is disposed even if building a module throws, and such an exception is
			// not caught here.
			using (IDataReader reader = ControllerUtils.ModuleDefinitionProvider.GetModuleDefinitions())
			{
				while (reader.Read())
				{
					ModuleSettings module = CreateModuleSettingsInternal(reader);
					retval.Add(module);
				}
			}

			return retval;
		}

		private static ModuleSettings CreateModuleSettingsInternal(IDataReader reader)
		{
			return (ModuleSettings) ObjectFactory.CreateFilledObject(typeof (ModuleSettings), reader, ControllerUtils.ModuleDefinitionProvider.ConstructorMap);
		}
	}
}
