/*
 * Abstract contract with one query, which reads the folders that belong to a named portal.
 */
using System.Data;
using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	public abstract class FileFolderDataAccessProvider : DataAccessProviderBase
	{
		protected FileFolderDataAccessProvider() {}

		public abstract IDataReader GetFoldersByPortalName(string portalName);
	}
}
