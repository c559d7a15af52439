/*
 * Declares the portal storage operations a database-specific provider overrides; portals are keyed
 * by name, and the writes pass a Guid timestamp in and, for create and update, get a new one back.
 */
using System;
using System.Data;
using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	/// <summary>
	/// Abstract base for portal storage; database-specific providers derive from it and share
	/// DataAccessProviderBase.
	/// </summary>
	public abstract class PortalDataAccessProvider : DataAccessProviderBase
	{
		protected PortalDataAccessProvider() {}

		public abstract IDataReader GetPortal(string portalName);
		/// <summary>
		/// Returns just the portal name as a string for a page ID, rather than a reader.
		/// </summary>
		public abstract string GetPortalNameByPageID(int pageID);
		public abstract void CreatePortal(string portalName, string title, string copyright, string description, Guid? securityToken, out Guid timestamp);
		public abstract void UpdatePortal(string portalName, string title, string copyright, string description, Guid? securityToken, string skinName, Guid? logoResourceID, Guid? stylesheetResourceID, Guid timestamp, out Guid newTimestamp);
		public abstract void DeletePortal(string portalName, Guid timestamp);
	}
}
