/*
 * Implements page storage on SQL Server with one stored procedure per method. Every method builds
 * a new SqlCommand with its own connection from CreateConnection, declares typed parameters,
 * assigns their values and passes it to SqlDBUtils. Reads return a data reader whose columns
 * ConstructorMap names, and writes use output parameters for generated values. Create returns the
 * new page ID and a Guid made from the row's rowversion. Update and delete take that Guid back as
 * @p_oldTimestamp, and update returns a fresh one for the next change.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using WelriNo.DataUtils;

namespace WelriNo.DataAccess.SqlClient
{
    public class PageDataAccessProvider : WelriNo.DataAccess.PageDataAccessProvider
    {
        /// <summary>
        /// A new map is built on each get, so a caller that changes it leaves other callers
        /// unaffected.
        /// </summary>
        public override ConstructorMap ConstructorMap
        {
            get
            {
                // Parent ID and security token may be NULL in the row; NULL parent ID is how a row
                // with no parent reads.
                ConstructorMap map = new ConstructorMap(new string[] { "pag_ID", "pag_ParentID", "pag_Title", "pag_DisplayInMenus", "pag_HideWhenLoggedIn", "pag_SecurityToken" });

                // Parent ID uses a nullable int converter so a NULL parent comes back as an empty
                // int? instead of failing.
                map["pag_ParentID"] = new NullableDataConverter<int>();
                // A NULL security token likewise comes back as an empty Guid? instead of failing.
                map["pag_SecurityToken"] = new NullableDataConverter<Guid>();

                return map;
            }
        }
        public override IDataReader GetPage(int pageID)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Pages_SelectByID]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            // Size 4 is the byte width of a SQL int.
            sqlCommand.Parameters.Add(new SqlParameter("@p_id", SqlDbType.Int, 4));
            sqlCommand.Parameters["@p_id"].Value = pageID;

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }

        public override IDataReader GetPagesByPortalName(string portalName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Pages_SelectByPortalName]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            // With Size 50 set, ADO.NET sends at most 50 characters of the portal name.
            sqlCommand.Parameters.Add(new SqlParameter("@p_portalName", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters["@p_portalName"].Value = portalName;

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }

        /// <summary>
        /// The new page's ID and row timestamp both come back as output parameters and are read
        /// only after the command runs.
        /// </summary>
        public override void CreatePage(string title, bool displayInMenus, bool hideWhenLoggedIn, Guid? securityToken, string portalName, int? parentID, 
            string skinName, string containerName, out int pageID, out Guid newTimestamp)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Pages_Insert]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            // SqlClient binds stored procedure parameters by name, so the order they are added in
            // does not have to follow the procedure's parameter list.
            sqlCommand.Parameters.Add(new SqlParameter("@p_parentID", SqlDbType.Int));
            sqlCommand.Parameters.Add(new SqlParameter("@p_portalName", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_title", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_displayInMenus", SqlDbType.Bit));
            sqlCommand.Parameters.Add(new SqlParameter("@p_hideWhenLoggedIn", SqlDbType.Bit));
            sqlCommand.Parameters.Add(new SqlParameter("@p_securityToken", SqlDbType.UniqueIdentifier));
            // Skin and container names have no size set, so ADO.NET infers it from each value.
            sqlCommand.Parameters.Add(new SqlParameter("@p_skinName", SqlDbType.NVarChar));
            sqlCommand.Parameters.Add(new SqlParameter("@p_containerName", SqlDbType.NVarChar));
            // @p_ID and @p_timestamp are the only output parameters and are given no value before
            // the call.
            sqlCommand.Parameters.Add(new SqlParameter("@p_ID", SqlDbType.Int));
            // SqlDbType.Timestamp is SQL Server's 8-byte rowversion, read back below as a byte
            // array.
            sqlCommand.Parameters.Add(new SqlParameter("@p_timestamp", SqlDbType.Timestamp));
            sqlCommand.Parameters["@p_ID"].Direction = ParameterDirection.Output;
            sqlCommand.Parameters["@p_timestamp"].Direction = ParameterDirection.Output;

            // The int? parent ID, Guid? security token and string parameters go through
            // ConvertNullToDBNull.
            sqlCommand.Parameters["@p_parentID"].Value = SqlDBUtils.ConvertNullToDBNull(parentID);
            sqlCommand.Parameters["@p_portalName"].Value = portalName;
            sqlCommand.Parameters["@p_title"].Value = title;
            // The bool arguments map directly onto Bit parameters, so no conversion is needed.
            sqlCommand.Parameters["@p_displayInMenus"].Value = displayInMenus;
            sqlCommand.Parameters["@p_hideWhenLoggedIn"].Value = hideWhenLoggedIn;
            sqlCommand.Parameters["@p_securityToken"].Value = SqlDBUtils.ConvertNullToDBNull(securityToken);
            sqlCommand.Parameters["@p_skinName"].Value = SqlDBUtils.ConvertNullToDBNull(skinName);
            sqlCommand.Parameters["@p_containerName"].Value = SqlDBUtils.ConvertNullToDBNull(containerName);

            SqlDBUtils.ExecuteCommand(sqlCommand);

            // Output parameter values are only filled in once ExecuteCommand has returned, so
            // these reads must come after it.
            pageID = (int)sqlCommand.Parameters["@p_ID"].Value;
            // The rowversion bytes are turned into a Guid, the form that UpdatePage and DeletePage
            // take back as their timestamp.
            newTimestamp = SqlDBUtils.CreateGuidFromTimestamp((byte[])sqlCommand.Parameters["@p_timestamp"].Value);
        }

        public override void UpdatePage(int pageID, string title, bool displayInMenus, bool hideWhenLoggedIn, Guid? securityToken, int? parentID,
            string skinName, string containerName, Guid timestamp, out Guid newTimestamp)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Pages_Update]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            // Here @p_ID is an input naming the page to change, whereas in CreatePage it is the
            // output carrying the new ID.
            sqlCommand.Parameters.Add(new SqlParameter("@p_ID", SqlDbType.Int));
            sqlCommand.Parameters.Add(new SqlParameter("@p_parentID", SqlDbType.Int));
            sqlCommand.Parameters.Add(new SqlParameter("@p_title", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_displayInMenus", SqlDbType.Bit));
            sqlCommand.Parameters.Add(new SqlParameter("@p_hideWhenLoggedIn", SqlDbType.Bit));
            sqlCommand.Parameters.Add(new SqlParameter("@p_securityToken", SqlDbType.UniqueIdentifier));
            // Unlike CreatePage, the skin and container names here have a fixed size of 50.
            sqlCommand.Parameters.Add(new SqlParameter("@p_skinName", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_containerName", SqlDbType.NVarChar, 50));
            // Two timestamp parameters: @p_oldTimestamp carries in the version the caller holds,
            // and @p_timestamp brings the new version out.
            sqlCommand.Parameters.Add(new SqlParameter("@p_oldTimestamp", SqlDbType.Timestamp));
            sqlCommand.Parameters.Add(new SqlParameter("@p_timestamp", SqlDbType.Timestamp));
            sqlCommand.Parameters["@p_timestamp"].Direction = ParameterDirection.Output;

            sqlCommand.Parameters["@p_ID"].Value = pageID;
            sqlCommand.Parameters["@p_parentID"].Value = SqlDBUtils.ConvertNullToDBNull(parentID);
            sqlCommand.Parameters["@p_title"].Value = title;
            sqlCommand.Parameters["@p_displayInMenus"].Value = displayInMenus;
            sqlCommand.Parameters["@p_hideWhenLoggedIn"].Value = hideWhenLoggedIn;
            sqlCommand.Parameters["@p_securityToken"].Value = SqlDBUtils.ConvertNullToDBNull(securityToken);
            sqlCommand.Parameters["@p_skinName"].Value = SqlDBUtils.ConvertNullToDBNull(skinName);
            sqlCommand.Parameters["@p_containerName"].Value = SqlDBUtils.ConvertNullToDBNull(containerName);
            // The Guid the caller got from CreatePage or an earlier UpdatePage goes back as
            // rowversion bytes via CreateTimestampFromGuid.
            sqlCommand.Parameters["@p_oldTimestamp"].Value = SqlDBUtils.CreateTimestampFromGuid(timestamp);

            SqlDBUtils.ExecuteCommand(sqlCommand);

            // Read only after ExecuteCommand returns, this Guid is the new version that a later
            // UpdatePage or DeletePage would send as @p_oldTimestamp.
            newTimestamp = SqlDBUtils.CreateGuidFromTimestamp((byte[])sqlCommand.Parameters["@p_timestamp"].Value);
        }

        /// <summary>
        /// DeletePage declares no output parameter: it sends only the page ID and the caller's
        /// timestamp, and returns nothing.
        /// </summary>
        public override void DeletePage(int pageID, Guid timestamp)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_Pages_Delete]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_ID", SqlDbType.Int));
            sqlCommand.Parameters.Add(new SqlParameter("@p_oldTimestamp", SqlDbType.Timestamp));

            sqlCommand.Parameters["@p_ID"].Value = pageID;
            // Same conversion as UpdatePage, so a Guid from CreatePage or UpdatePage can be passed
            // here unchanged.
            sqlCommand.Parameters["@p_oldTimestamp"].Value = SqlDBUtils.CreateTimestampFromGuid(timestamp);

            SqlDBUtils.ExecuteCommand(sqlCommand);
        }
    }
}
