/*
 * Abstract contract for reading skin definitions: a set for a portal, or one chosen by skin name,
 * by portal name or by page ID, each returned as an IDataReader.
 */
using System.Data;
using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	public abstract class SkinDefinitionDataAccessProvider : DataAccessProviderBase
	{
		protected SkinDefinitionDataAccessProvider() {}

		public abstract IDataReader GetSkinDefinitions(string portalName);
		public abstract IDataReader GetSkinDefinition(string skinName);
		public abstract IDataReader GetSkinDefinitionByPortalName(string portalName);
		public abstract IDataReader GetSkinDefinitionByPageID(int pageID);
	}
}
