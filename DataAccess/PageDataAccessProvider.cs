/*
 * Declares the page storage operations a database-specific provider overrides: reads return data
 * readers, and create, update and delete carry a Guid timestamp for the row.
 */
using System;
using System.Data;
using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	/// <summary>
	/// Abstract base for page storage; database-specific providers derive from it and share
	/// DataAccessProviderBase.
	/// </summary>
	public abstract class PageDataAccessProvider : DataAccessProviderBase
	{
		protected PageDataAccessProvider() {}

		public abstract IDataReader GetPage(int pageID);
		public abstract IDataReader GetPagesByPortalName(string portalName);
		public abstract void CreatePage(string title, bool displayInMenus, bool hideWhenLoggedIn, Guid? securityToken, string portalName, int? parentID, string skinName, string containerName, out int pageID, out Guid newTimestamp);
		/// <summary>
		/// UpdatePage takes the timestamp the caller last received and hands back a new one, which
		/// is what a later UpdatePage or DeletePage takes.
		/// </summary>
		public abstract void UpdatePage(int pageID, string title, bool displayInMenus, bool hideWhenLoggedIn, Guid? securityToken, int? parentID, string skinName, string containerName, Guid timestamp, out Guid newTimestamp);
		public abstract void DeletePage(int pageID, Guid timestamp);
	}
}
