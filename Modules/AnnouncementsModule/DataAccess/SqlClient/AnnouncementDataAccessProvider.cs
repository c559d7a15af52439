/*
 * Implements the announcement provider with SQL Server stored procedures, creating a new
 * SqlConnection from the configured connection string for each command. GetAnnouncements returns a
 * data reader that the caller disposes, as AnnouncementsControl does with a using block, while
 * inserts and deletes run through SqlDBUtils.ExecuteCommand. ConstructorMap lists the four result
 * column names that AnnouncementsControl passes to ObjectFactory with each row.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Data.Common;

using WelriNo.Modules.AnnouncementsModule.DataAccess;
using WelriNo.DataUtils;

namespace WelriNo.Modules.AnnouncementsModule.DataAccess.SqlClient
{
    public class AnnouncementDataAccessProvider : Modules.AnnouncementsModule.DataAccess.AnnouncementDataAccessProvider
    {
        #region AnnouncementDataAccessProvider Members

        /// <summary>
        /// Creates a new map on every read. The order of id, title, text and posting date matches
        /// the first four parameters of Announcement's constructor.
        /// </summary>
        public override ConstructorMap ConstructorMap
        {
            get 
            { 
                return new ConstructorMap(new string[] { "ann_ID", "ann_Title", "ann_Text",
                            "ann_PostingDate" });
            }
        }

        /// <summary>
        /// moduleID is the control ID that AnnouncementsControl.OnLoad passes in. The command gets
        /// an unopened connection and leaves running it to SqlDBUtils.ExecuteReader.
        /// </summary>
        public override IDataReader GetAnnouncements(string moduleID)
        {
            SqlCommand command = new SqlCommand("csp_Announcements_SelectByModuleID");
            command.CommandType = CommandType.StoredProcedure;
            command.Connection = CreateConnection();
    
            command.Parameters.AddWithValue("@p_moduleID", moduleID);
            return SqlDBUtils.ExecuteReader(command);
        }

        public override void AddAnnouncement(string moduleID, string title, string text, DateTime date)
        {
            SqlCommand command = new SqlCommand("csp_Announcements_Insert");
            command.CommandType = CommandType.StoredProcedure;
            command.Connection = CreateConnection();

            // Return and output parameters are declared with explicit type and size so the
            // procedure can write to them: 4 bytes for int and 8 for the varbinary timestamp.
            command.Parameters.Add(new SqlParameter("@RETURN_VALUE",
                System.Data.SqlDbType.Int, 4,
                System.Data.ParameterDirection.ReturnValue,
                false, 0, 0, "",
                System.Data.DataRowVersion.Current, null));
            command.Parameters.Add(new SqlParameter("@p_ID",
                System.Data.SqlDbType.Int, 4,
                System.Data.ParameterDirection.Output,
                false, 0, 0, "",
                System.Data.DataRowVersion.Current, null));
            command.Parameters.Add(new SqlParameter("@p_timestamp",
                System.Data.SqlDbType.VarBinary, 8,
                System.Data.ParameterDirection.Output,
                false, 0, 0, "",
                System.Data.DataRowVersion.Current, null));
            // AddWithValue infers SQL types from the values, strings as nvarchar and DateTime as
            // datetime. A null argument leaves the parameter without a value, which SQL Server
            // reports as not supplied.
            command.Parameters.AddWithValue("@p_moduleID", moduleID);
            command.Parameters.AddWithValue("@p_title", title);
            command.Parameters.AddWithValue("@p_text", text);
            command.Parameters.AddWithValue("@p_date", date);

            SqlDBUtils.ExecuteCommand(command);
        }

        /// <summary>
        /// Deletes every announcement stored under the module in one procedure call.
        /// </summary>
        public override void ClearAnnouncements(string moduleID)
        {
            SqlCommand command = new SqlCommand("csp_Announcements_DeleteByModuleID");
            command.CommandType = CommandType.StoredProcedure;
            command.Connection = CreateConnection();

            command.Parameters.AddWithValue("@p_moduleID", moduleID);
            SqlDBUtils.ExecuteCommand(command);
        }

        #endregion



        /// <summary>
        /// Each command gets its own connection object, built from the ConnectionString member
        /// inherited from DataAccessProviderBase.
        /// </summary>
        private SqlConnection CreateConnection()
        {
            return new SqlConnection(ConnectionString.ConnectionString);
        }
    }
}
