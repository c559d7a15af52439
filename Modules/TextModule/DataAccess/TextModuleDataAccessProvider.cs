using System;
using WelriNo.DataUtils;
using System.Data;

namespace WelriNo.Modules.TextModule.DataAccess
{
    /// <summary>
    /// Provides members to access data for the Text module using an admin-configured 
    /// concrete provider.
    /// </summary>
    public abstract class TextModuleDataAccessProvider : DataAccessProviderBase
    {
        /// <summary>
        /// Returns an open reader on the row for moduleID; the caller must dispose it, and an
        /// unknown ID yields a reader with no rows.
        /// </summary>
        public abstract IDataReader GetText(string moduleID);
        /// <summary>
        /// Both writes hand back the row version the database assigned on save, as a Guid.
        /// </summary>
        public abstract void AddText(string moduleID, string text, out Guid timestamp);
        public abstract void UpdateText(string moduleID, string text, out Guid timestamp);
    }
}
