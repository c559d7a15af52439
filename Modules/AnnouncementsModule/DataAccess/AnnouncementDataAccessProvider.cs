/*
 * Declares the storage operations the announcements module needs, each keyed by module ID: reading
 * its rows, inserting one announcement and deleting them all. DataAccessFactory returns a concrete
 * subclass for callers.
 */
using System;
using WelriNo.DataUtils;
using System.Data;

namespace WelriNo.Modules.AnnouncementsModule.DataAccess
{
    public abstract class AnnouncementDataAccessProvider : DataAccessProviderBase
    {
        public abstract IDataReader GetAnnouncements(string moduleID);
        public abstract void AddAnnouncement(string moduleID, string title, string text, DateTime date);
        public abstract void ClearAnnouncements(string moduleID);
    }
}
