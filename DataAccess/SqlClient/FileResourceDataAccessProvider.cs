/*
 * Implements file resource storage on SQL Server, one stored procedure per method. Each method
 * builds a fresh SqlCommand with its own connection from CreateConnection, binds its arguments and
 * hands the command to SqlDBUtils. Reads come back as a data reader or, for the file contents, a
 * single scalar, and the insert runs with no result. ConstructorMap names the columns that those
 * readers are turned into objects with.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using WelriNo.DataUtils;

namespace WelriNo.DataAccess.SqlClient
{
	public class FileResourceDataAccessProvider : WelriNo.DataAccess.FileResourceDataAccessProvider
	{
		public FileResourceDataAccessProvider()
			: base()
		{
		}

        /// <summary>
        /// A new map is built on every get, so changing the returned map affects no other caller.
        /// </summary>
        public override ConstructorMap ConstructorMap
        {
            get
            {
                ConstructorMap map = new ConstructorMap(new string[] { "res_ID", "res_Filename", "res_Mimetype", "res_SecurityToken" });

                // Files may have no security token, so this column maps to a nullable Guid.
                map.AddColumnConverter("res_SecurityToken", new NullableDataConverter<System.Guid>());

                return map;
            }
        }
        /// <summary>
        /// ExecuteScalar returns the first column of the first row, cast straight to a byte array
        /// of the file contents.
        /// </summary>
        public override byte[] GetResourceBytes(Guid resourceID)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.Connection = CreateConnection<SqlConnection>();
            sqlCommand.CommandText = "dbo.[csp_FileResources_SelectBytes]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // AddWithValue infers the parameter type from the Guid, so it is sent as a
            // uniqueidentifier.
            sqlCommand.Parameters.AddWithValue("@p_id", resourceID);

            return (byte[])SqlDBUtils.ExecuteScalar(sqlCommand);
        }

        public override IDataReader GetFileResources(string portalName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.Connection = CreateConnection<SqlConnection>();
            sqlCommand.CommandText = "dbo.[csp_FileResources_SelectByPortalName]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // The portal name is bound to a parameter called @p_portalID; the stored procedure
            // receives it under that name.
            sqlCommand.Parameters.AddWithValue("@p_portalID", portalName);

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
        public override IDataReader GetFileResource(Guid resourceID)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.Connection = CreateConnection<SqlConnection>();
            sqlCommand.CommandText = "dbo.[csp_FileResources_SelectByID]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@p_id", resourceID);

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
        public override IDataReader GetFileResourcesByFolderID(Guid folderID)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.Connection = CreateConnection<SqlConnection>();
            sqlCommand.CommandText = "dbo.[csp_FileResources_SelectByFolderID]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            sqlCommand.Parameters.AddWithValue("@p_folderID", folderID);

            return SqlDBUtils.ExecuteReader(sqlCommand);
        }
        public override void AddFileResource(string filename, string mimeType, byte[] bytes, Guid? securityToken, string portalName)
        {
            SqlCommand sqlCommand = new SqlCommand();
            sqlCommand.Connection = CreateConnection<SqlConnection>();
            sqlCommand.CommandText = "dbo.[csp_FileResources_Insert]";
            sqlCommand.CommandType = CommandType.StoredProcedure;
            // Filename and MIME type go in through AddWithValue, so their SQL type and size come
            // from each string value.
            sqlCommand.Parameters.AddWithValue("@p_filename", filename);
            sqlCommand.Parameters.AddWithValue("@p_mimeType", mimeType);
            // The file bytes get an explicit Image type instead of AddWithValue, which would infer
            // VarBinary from a byte array.
            sqlCommand.Parameters.Add("@p_bytes", SqlDbType.Image).Value = bytes;
            // The security token is the one nullable argument here and the only one wrapped in
            // ConvertNullToDBNull.
            sqlCommand.Parameters.AddWithValue("@p_securityToken", SqlDBUtils.ConvertNullToDBNull(securityToken));
            sqlCommand.Parameters.AddWithValue("@p_portalName", portalName);

            // ExecuteCommand is used because the insert hands nothing back: no output parameter is
            // declared.
            SqlDBUtils.ExecuteCommand(sqlCommand);
        }
    }
}
