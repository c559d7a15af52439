/*
 * Abstract contract with one query that reads module definitions and takes no filtering
 * parameters.
 */
using System.Data;
using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	public abstract class ModuleDefinitionDataAccessProvider : DataAccessProviderBase
	{
		protected ModuleDefinitionDataAccessProvider() {}

		public abstract IDataReader GetModuleDefinitions();
	}
}
