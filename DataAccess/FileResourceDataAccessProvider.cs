/*
 * Abstract contract for file resources: list them per portal or per folder, read one record or
 * only its raw bytes by Guid, and store a new one.
 */
using System;
using System.Data;
using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	public abstract class FileResourceDataAccessProvider : DataAccessProviderBase
	{
		protected FileResourceDataAccessProvider() {}

		public abstract byte[] GetResourceBytes(Guid resourceID);
		public abstract IDataReader GetFileResources(string portalName);
		public abstract IDataReader GetFileResource(Guid resourceID);
		public abstract IDataReader GetFileResourcesByFolderID(Guid folderID);
		/// <summary>
		/// The security token is nullable, so a resource can be added without one.
		/// </summary>
		public abstract void AddFileResource(string filename, string mimeType, byte[] bytes, Guid? securityToken, string portalName);
	}
}
