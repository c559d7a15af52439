/*
 * Reads and writes portal rows in SQL Server through stored procedures for lookup by name or page
 * ID, insert, update and delete. The row's SQL timestamp travels to callers as a Guid:
 * CreatePortal and UpdatePortal read the new value from an output parameter after the command
 * runs, and UpdatePortal and DeletePortal send a caller's Guid back as timestamp bytes.
 * ConvertIfNull turns missing optional values into DBNull before they are sent.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using WelriNo.DataUtils;

namespace WelriNo.DataAccess.SqlClient
{
    public class PortalDataAccessProvider : WelriNo.DataAccess.PortalDataAccessProvider
    {
        public override ConstructorMap ConstructorMap
        {
            get
            {
                // The map is built anew on each get; three columns then receive a
                // NullableDataConverter<Guid>, while the other four have none set here.
                ConstructorMap map = new ConstructorMap(new string[] { "prt_Name", "prt_Title", "prt_Copyright", "prt_Description", "prd_LogoResourceID", "prd_StylesheetResourceID", "prt_SecurityToken" });

                map["prd_LogoResourceID"] = new NullableDataConverter<Guid>();
                map["prd_StylesheetResourceID"] = new NullableDataConverter<Guid>();
                map["prt_SecurityToken"] = new NullableDataConverter<Guid>();

                return map;
            }
        }
        public override IDataReader GetPortal(string portalName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Portals_SelectByName]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_name", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters["@p_name"].Value = portalName;

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
        public override string GetPortalNameByPageID(int pageID)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Portals_SelectByPageID]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_pageID", SqlDbType.Int, 4));
            sqlCommand.Parameters["@p_pageID"].Value = pageID;

            // The scalar is cast straight to string: a null reference gives a null name, while
            // DBNull.Value or any other non-string makes the cast throw InvalidCastException.
            return (string)SqlDBUtils.ExecuteScalar(sqlCommand);
        }
        /// <summary>
        /// Inserts a portal and hands back the row's new timestamp as a Guid, which is the value
        /// UpdatePortal and DeletePortal take as their timestamp argument. Only securityToken
        /// passes through ConvertIfNull; the other values are assigned directly.
        /// </summary>
        public override void CreatePortal(string portalName, string title, string copyright, string description, Guid? securityToken, out Guid timestamp)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Portals_Insert]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_name", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_title", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_copyright", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_description", SqlDbType.NText));
            sqlCommand.Parameters.Add(new SqlParameter("@p_securityToken", SqlDbType.UniqueIdentifier));
            sqlCommand.Parameters.Add(new SqlParameter("@p_timestamp", SqlDbType.Timestamp));
            // Without the Output direction the parameter would not receive the procedure's value,
            // and there would be nothing to read back after execution.
            sqlCommand.Parameters["@p_timestamp"].Direction = ParameterDirection.Output;

            sqlCommand.Parameters["@p_name"].Value = portalName;
            sqlCommand.Parameters["@p_title"].Value = title;
            sqlCommand.Parameters["@p_copyright"].Value = copyright;
            sqlCommand.Parameters["@p_description"].Value = description;
            // A Guid? without a value boxes to a null reference, which ConvertIfNull turns into
            // DBNull.Value so that SQL NULL is sent.
            sqlCommand.Parameters["@p_securityToken"].Value = ConvertIfNull(securityToken);

            SqlDBUtils.ExecuteCommand(sqlCommand);

            // Output values are filled in only once ExecuteCommand has run, so this read has to
            // come after it; a Value that is not a byte array makes the cast throw.
            timestamp = SqlDBUtils.CreateGuidFromTimestamp((byte[])sqlCommand.Parameters["@p_timestamp"].Value);
        }

        public override void UpdatePortal(string portalName, string title, string copyright, string description, Guid? securityToken, string skinName, Guid? logoResourceID, Guid? stylesheetResourceID, Guid timestamp, out Guid newTimestamp)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Portals_Update]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_name", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_title", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_copyright", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_description", SqlDbType.NText));
            sqlCommand.Parameters.Add(new SqlParameter("@p_securityToken", SqlDbType.UniqueIdentifier));
            sqlCommand.Parameters.Add(new SqlParameter("@p_skinName", SqlDbType.NVarChar));
            sqlCommand.Parameters.Add(new SqlParameter("@p_logoResourceID", SqlDbType.UniqueIdentifier));
            sqlCommand.Parameters.Add(new SqlParameter("@p_stylesheetResourceID", SqlDbType.UniqueIdentifier));
            sqlCommand.Parameters.Add(new SqlParameter("@p_oldTimestamp", SqlDbType.Timestamp));
            sqlCommand.Parameters.Add(new SqlParameter("@p_timestamp", SqlDbType.Timestamp));
            sqlCommand.Parameters["@p_timestamp"].Direction = ParameterDirection.Output;

            sqlCommand.Parameters["@p_name"].Value = portalName;
            sqlCommand.Parameters["@p_title"].Value = ConvertIfNull(title);
            sqlCommand.Parameters["@p_copyright"].Value = ConvertIfNull(copyright);
            sqlCommand.Parameters["@p_description"].Value = ConvertIfNull(description);
            sqlCommand.Parameters["@p_securityToken"].Value = ConvertIfNull(securityToken);
            sqlCommand.Parameters["@p_skinName"].Value = ConvertIfNull(skinName);
            sqlCommand.Parameters["@p_logoResourceID"].Value = ConvertIfNull(logoResourceID);
            sqlCommand.Parameters["@p_stylesheetResourceID"].Value = ConvertIfNull(stylesheetResourceID);
            sqlCommand.Parameters["@p_oldTimestamp"].Value = SqlDBUtils.CreateTimestampFromGuid(timestamp);

            SqlDBUtils.ExecuteCommand(sqlCommand);

            newTimestamp = SqlDBUtils.CreateGuidFromTimestamp((byte[])sqlCommand.Parameters["@p_timestamp"].Value);
        }

        /// <summary>
        /// Returns DBNull.Value for a null reference or DBNull.Value and returns anything else
        /// unchanged, because ADO.NET sends DBNull.Value as SQL NULL but treats a parameter whose
        /// Value is null as not supplied. An empty string is not null and passes through as is.
        /// </summary>
        private object ConvertIfNull(object value)
        {
            if (value == null || value == DBNull.Value)
                return DBNull.Value;

            return value;
        }

        /// <summary>
        /// Takes the timestamp Guid as input only; unlike create and update, no new timestamp is
        /// read back.
        /// </summary>
        public override void DeletePortal(string portalName, Guid timestamp)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Portals_Delete]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_name", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_timestamp", SqlDbType.Timestamp));

            sqlCommand.Parameters["@p_name"].Value = portalName;
            sqlCommand.Parameters["@p_timestamp"].Value = SqlDBUtils.CreateTimestampFromGuid(timestamp);

            SqlDBUtils.ExecuteCommand(sqlCommand);
        }
    }
}
