/*
 * Abstract contract for reading action panels, either those in a scope or one by its Guid, each
 * within a named portal.
 */
using System;
using System.Data;
using WelriNo.DataUtils;

namespace WelriNo.DataAccess
{
	public abstract class ActionPanelDataAccessProvider : DataAccessProviderBase
	{
		/// <summary>
		/// Protected, so only subclasses can create instances.
		/// </summary>
		protected ActionPanelDataAccessProvider() {}

		public abstract IDataReader GetActionPanelsByScope(string scope, string portalName);
		public abstract IDataReader GetActionPanel(Guid actionID, string portalName);
	}
}
