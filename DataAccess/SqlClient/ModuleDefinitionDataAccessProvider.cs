/*
 * Reads every module definition from SQL Server through one stored procedure that takes no
 * parameters, and returns the reader from SqlDBUtils.ExecuteReader for the caller to consume.
 * ConstructorMap lists the four columns those rows are read by.
 */
using System.Data;
using System.Data.SqlClient;

using WelriNo.DataUtils;

namespace WelriNo.DataAccess.SqlClient
{
    public class ModuleDefinitionDataAccessProvider : WelriNo.DataAccess.ModuleDefinitionDataAccessProvider
    {
        public override ConstructorMap ConstructorMap
        {
            get
            {
                return new ConstructorMap(new string[] { "def_Name", "def_Title", "def_Description", "def_Typename" });
            }
        }
        public override IDataReader GetModuleDefinitions()
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.CommandText = "dbo.[csp_ModuleDefinitions_Select]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Connection = CreateConnection<SqlConnection>();

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
    }
}
