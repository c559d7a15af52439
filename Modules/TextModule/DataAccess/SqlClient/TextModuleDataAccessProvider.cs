/*
 * Reads and writes one text row per module through SQL Server stored procedures, implementing the
 * abstract TextModuleDataAccessProvider. GetText returns an open data reader whose columns are
 * matched to TextData by the names in ConstructorMap. AddText and UpdateText stamp the row with
 * the web server's current local time. Both hand back the row's new 8-byte timestamp, converted to
 * a Guid, through an out parameter.
 */
using System;
using WelriNo.DataUtils;
using System.Data;
using System.Data.SqlClient;

namespace WelriNo.Modules.TextModule.DataAccess.SqlClient
{
    public class TextModuleDataAccessProvider : WelriNo.Modules.TextModule.DataAccess.TextModuleDataAccessProvider
    {
        public override ConstructorMap ConstructorMap
        {
            get
            {
                // The display and edit controls pass these column names, along with the reader, to
                // ObjectFactory.CreateFilledObject to build a TextData; a new map is built on
                // every get.
                return new ConstructorMap(new string[] { "txt_ModuleID", "txt_Text", "txt_ChangeDate" });
            }
        }

        public override IDataReader GetText(string moduleID)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = new SqlConnection(ConnectionString.ConnectionString);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.CommandText = "csp_TextModule_SelectByModuleID";
            cmd.Parameters.AddWithValue("@p_moduleID", moduleID);

            // The reader goes back to the caller to dispose, and both callers shown wrap it in a
            // using block.
            return SqlDBUtils.ExecuteReader(cmd);
        }

        public override void AddText(string moduleID, string text, out Guid timestamp)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = new SqlConnection(ConnectionString.ConnectionString);
            cmd.CommandText = "csp_TextModule_Insert";
            cmd.CommandType = CommandType.StoredProcedure;
            // This is an output-only varbinary(8) that the procedure fills with the row's new
            // timestamp value.
            cmd.Parameters.Add(new SqlParameter(
                     "@p_timestamp",
                     SqlDbType.VarBinary,
                     8,
                     ParameterDirection.Output,
                     false,
                     0,
                     0,
                     "",
                     DataRowVersion.Current,
                     null));
            cmd.Parameters.Add(new SqlParameter("@p_moduleID", SqlDbType.NVarChar, 50));
            cmd.Parameters.Add(new SqlParameter("@p_text", SqlDbType.NText));
            cmd.Parameters.Add(new SqlParameter("@p_date", SqlDbType.DateTime));

            cmd.Parameters["@p_moduleID"].Value = moduleID;
            cmd.Parameters["@p_date"].Value = DateTime.Now;
            cmd.Parameters["@p_text"].Value = text;

            SqlDBUtils.ExecuteCommand(cmd);

            // Output values are filled in only once the command has run, so this read has to come
            // after ExecuteCommand.
            timestamp = SqlDBUtils.CreateGuidFromTimestamp((byte[])cmd.Parameters["@p_timestamp"].Value);
        }

        public override void UpdateText(string moduleID, string text, out Guid timestamp)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = new SqlConnection(ConnectionString.ConnectionString);
            cmd.CommandText = "csp_TextModule_Update";
            cmd.CommandType = CommandType.StoredProcedure;
            // AddWithValue infers the SQL types from the .NET values, unlike the explicitly typed
            // parameters built in AddText.
            cmd.Parameters.AddWithValue("@p_moduleID", moduleID);
            cmd.Parameters.AddWithValue("@p_text", text);
            cmd.Parameters.AddWithValue("@p_date", DateTime.Now);
            cmd.Parameters.Add(new SqlParameter(
                     "@p_timestamp",
                     SqlDbType.VarBinary,
                     8,
                     ParameterDirection.Output,
                     false,
                     0,
                     0,
                     "",
                     DataRowVersion.Current,
                     null));

            SqlDBUtils.ExecuteCommand(cmd);

            timestamp = SqlDBUtils.CreateGuidFromTimestamp((byte[])cmd.Parameters["@p_timestamp"].Value);
        }
    }
}
