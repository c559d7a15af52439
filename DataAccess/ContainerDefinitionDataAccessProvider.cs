/*
 * Abstract contract for reading container definitions: all of them, or one chosen by name, by skin
 * name or by page ID, each returned as an IDataReader.
 */
using System.Data;
using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	public abstract class ContainerDefinitionDataAccessProvider : DataAccessProviderBase
	{
		protected ContainerDefinitionDataAccessProvider() {}

		public abstract IDataReader GetContainerDefinitions();
		public abstract IDataReader GetContainerDefinition(string name);
		public abstract IDataReader GetContainerDefinitionBySkinName(string skinName);
		public abstract IDataReader GetContainerDefinitionByPageID(int pageID);
	}
}
