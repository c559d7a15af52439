/*
 * Reads container definitions from SQL Server: all of them, or those matching a name, a skin name
 * or a page ID, each through its own stored procedure. Every method creates a new SqlCommand on a
 * connection from the inherited CreateConnection, adds at most one typed parameter, and returns
 * the reader from SqlDBUtils.ExecuteReader for the caller to consume. ConstructorMap names the
 * three columns the rows are read by.
 */
using System.Data;
using System.Data.SqlClient;

using WelriNo.DataUtils;

namespace WelriNo.DataAccess.SqlClient
{
    public class ContainerDefinitionDataAccessProvider : WelriNo.DataAccess.ContainerDefinitionDataAccessProvider
    {
        public override ConstructorMap ConstructorMap
        {
            get
            {
                // A new map over these three column names is built on each get; no converters are
                // attached, unlike the portal and skin maps.
                return new ConstructorMap(new string[] { "con_Name",  "con_Title", "con_VirtualPath" });
            }
        }
        public override IDataReader GetContainerDefinitions()
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_ContainerDefinitions_Select]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
        public override IDataReader GetContainerDefinition(string name)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_ContainerDefinitions_SelectByName]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            // With Size set to 50, a longer string is cut to 50 characters when it is sent rather
            // than rejected.
            sqlCommand.Parameters.Add(new SqlParameter("@p_name", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters["@p_name"].Value = name;

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
        public override IDataReader GetContainerDefinitionBySkinName(string skinName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_ContainerDefinitions_SelectBySkinName]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_skinName", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters["@p_skinName"].Value = skinName;

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
        public override IDataReader GetContainerDefinitionByPageID(int pageID)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_ContainerDefinitions_SelectByPageID]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            // The page ID goes in as an Int with no size, the same key the skin and portal page-ID
            // lookups use.
            sqlCommand.Parameters.Add(new SqlParameter("@p_pageID", SqlDbType.Int));
            sqlCommand.Parameters["@p_pageID"].Value = pageID;

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
    }
}
