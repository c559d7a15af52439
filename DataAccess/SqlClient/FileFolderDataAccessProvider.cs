using System.Data;
using System.Data.SqlClient;
using WelriNo.DataUtils;

namespace WelriNo.DataAccess.SqlClient {
    /// <summary>
    /// File folder data access provider.
    /// </summary>
    public class FileFolderDataAccessProvider : DataAccess.FileFolderDataAccessProvider {

        /// <summary>
        /// Gets the constructor map.
        /// </summary>
        /// <value>The constructor map.</value>
        public override ConstructorMap ConstructorMap {
            get {
                // A new map is built on every get, so converters added here never build up across
                // calls.
                ConstructorMap map = new ConstructorMap("fld_ID", "fld_Name", "fld_ParentID");
                // fld_ParentID is the only column given a nullable Guid converter, because a root
                // folder has no parent and the column can hold DBNull. Without it, mapping a
                // top-level folder would fail.
                map.AddColumnConverter("fld_ParentID", new NullableDataConverter<System.Guid>());
                return map;
            }
        }

        /// <summary>
        /// Gets the folders by portal name.
        /// </summary>
        /// <returns>The folders by portal name.</returns>
        /// <param name="portalName">Portal name.</param>
        public override IDataReader GetFoldersByPortalName(string portalName) {
            SqlCommand command = new SqlCommand();
            command.Connection = CreateConnection<SqlConnection>();
            command.CommandText = "dbo.[csp_FileFolders_SelectByPortalName]";
            command.CommandType = System.Data.CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@p_portalName", portalName);

            // The command and connection pass to the returned reader.
            return SqlDBUtils.ExecuteReader(command);
        }
    }
}
