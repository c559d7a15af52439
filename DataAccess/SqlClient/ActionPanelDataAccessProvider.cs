/*
 * Reads action panels from SQL Server through two stored procedures, one filtered by scope and one
 * by panel ID, both also keyed by portal name. Each method builds a fresh command on a connection
 * from the inherited CreateConnection and returns the reader from SqlDBUtils.ExecuteReader without
 * reading it. ConstructorMap supplies the column names, in this order, that the rows are read by.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using WelriNo.DataUtils;

namespace WelriNo.DataAccess.SqlClient
{
    public class ActionPanelDataAccessProvider : WelriNo.DataAccess.ActionPanelDataAccessProvider
    {
        public override ConstructorMap ConstructorMap
        {
            get
            {
                // A new map is built on every get, so changes a caller makes to one map don't
                // carry over to the next call.
                return new ConstructorMap(new string[] { "act_ID", "act_FriendlyName", "act_TypeName", "act_Tag", "aps_SecurityToken" });
            }
        }
        public override IDataReader GetActionPanelsByScope(string scope, string portalName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_ActionPanels_SelectByScope]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            sqlCommand.Parameters.Add(new SqlParameter("@p_scope", SqlDbType.NVarChar, 50));
            sqlCommand.Parameters.Add(new SqlParameter("@p_portalName", SqlDbType.NVarChar, 50));

            sqlCommand.Parameters["@p_scope"].Value = scope;
            sqlCommand.Parameters["@p_portalName"].Value = portalName;

            return SqlDBUtils.ExecuteReader(sqlCommand);

        }
        public override IDataReader GetActionPanel(Guid actionID, string portalName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_ActionPanels_SelectByID]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            // Uniqueidentifier is fixed length, so no size is given here, unlike the two
            // 50-character string parameters.
            sqlCommand.Parameters.Add(new SqlParameter("@p_ID", SqlDbType.UniqueIdentifier));
            sqlCommand.Parameters.Add(new SqlParameter("@p_portalName", SqlDbType.NVarChar, 50));

            sqlCommand.Parameters["@p_ID"].Value = actionID;
            sqlCommand.Parameters["@p_portalName"].Value = portalName;

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
    }
}
