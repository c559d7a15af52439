/*
 * Reads skin definitions from SQL Server through four stored procedures: two lookups by portal
 * name that call different procedures, one by skin name and one by page ID. Each method builds a
 * new command on a connection from CreateConnection, adds a single parameter and returns the
 * reader from SqlDBUtils.ExecuteReader for the caller to consume. ConstructorMap names the five
 * columns and attaches a nullable Guid converter to the stylesheet resource column.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using WelriNo.DataUtils;

namespace WelriNo.DataAccess.SqlClient
{
    public class SkinDefinitionDataAccessProvider : WelriNo.DataAccess.SkinDefinitionDataAccessProvider
    {
        public override ConstructorMap ConstructorMap
        {
            get
            {
                ConstructorMap map = new ConstructorMap(new string[] { "ski_Name", "ski_Title",  "ski_CreatorInfo", "ski_VirtualPath", "ski_StylesheetResourceID" });

                // The converter is attached through AddColumnConverter rather than the indexer the
                // portal map uses. Only this column gets a converter; the other four have none set
                // here.
                map.AddColumnConverter("ski_StylesheetResourceID", new NullableDataConverter<Guid>());

                return map;
            }
        }
        /// <summary>
        /// Takes a portal name, as GetSkinDefinitionByPortalName does, but calls the SelectAll
        /// procedure; which rows each one returns is decided by the procedures.
        /// </summary>
        public override IDataReader GetSkinDefinitions(string portalName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_SkinDefinitions_SelectAllByPortalName]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_portalName", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters["@p_portalName"].Value = portalName;

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }

        public override IDataReader GetSkinDefinition(string skinName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_SkinDefinitions_SelectByName]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_name", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters["@p_name"].Value = skinName;

            return SqlDBUtils.ExecuteReader(sqlCommand);

        }

        public override IDataReader GetSkinDefinitionByPortalName(string portalName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_SkinDefinitions_SelectByPortalName]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_portalName", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters["@p_portalName"].Value = portalName;

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }

        public override IDataReader GetSkinDefinitionByPageID(int pageID)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_SkinDefinitions_SelectByPageID]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            // The page ID is sent as an Int with no size, as in the container and portal page-ID
            // lookups.
            sqlCommand.Parameters.Add(new SqlParameter("@p_pageID", SqlDbType.Int));
            sqlCommand.Parameters["@p_pageID"].Value = pageID;

            return SqlDBUtils.ExecuteReader(sqlCommand);

        }
    }
}
