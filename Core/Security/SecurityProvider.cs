/*
 * Stores security tokens in a SECURITYTOKENS table, keyed by the token's GUID, as
 * binary-serialized blobs. SetToken serializes a token and writes it, and GetToken reads the blob
 * back and deserializes it through a nested binder that rejects any type outside a fixed set. Each
 * call opens its own connection from the connection string named by the ProviderName app setting
 * and closes it before returning.
 */
using System;
using System.Configuration;
using System.Configuration.Provider;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using WelriNo.Schema;

namespace WelriNo.Core.Security
{
    /// <summary>
    /// Stores and retrieves security tokens by their GUID.
    /// </summary>
    public abstract class SecurityProvider : ProviderBase
    {
        public abstract SecurityToken GetToken(Guid tokenID);
        public abstract void SetToken(SecurityToken token);
    }

    public class SqlSecurityProvider : SecurityProvider
    {
        /// <summary>
        /// Returns null when no row matches. CloseConnection closes the connection when the reader
        /// is disposed.
        /// </summary>
        public override SecurityToken GetToken(Guid tokenID)
        {
            SecurityToken securityToken = null;

            SqlCommand command = new SqlCommand();

            command.CommandText = "SELECT * FROM SECURITYTOKENS WHERE tok_SecurityToken = @id";
            command.Parameters.AddWithValue("@id", tokenID);
            command.Connection = CreateConnection();

            using (command.Connection)
            {
                command.Connection.Open();

                using (SqlDataReader reader = command.ExecuteReader(System.Data.CommandBehavior.CloseConnection))
                {
                    if (reader.Read())
                    {
                        Byte[] tokenBytes = (Byte[]) reader["tok_SecuritySettings"];
                        securityToken = CreateTokenFromBlob(tokenBytes);
                    }
                }
            }
            return securityToken;
       }

        private SqlConnection CreateConnection()
        {
            // The connection string name comes from the "ProviderName" app setting.
            ConnectionStringSettings connectionString = ConfigurationManager.ConnectionStrings[ConfigurationManager.AppSettings["ProviderName"]];
            // A name that matches no connection string entry gives null settings, so reading
            // ConnectionString then throws.
            return new SqlConnection(connectionString.ConnectionString);
        }

        public override void SetToken(SecurityToken token)
        {
            SqlCommand command = new SqlCommand();

            // Deleting before inserting means that saving a token twice under the same ID leaves
            // one row holding the latest blob.
            command.CommandText = "DELETE FROM SECURITYTOKENS WHERE tok_SecurityToken = @id; INSERT INTO SECURITYTOKENS (tok_SecurityToken, tok_SecuritySettings) VALUES (@id, @settings)";
            command.Parameters.AddWithValue("@id", token.TokenID);
            command.Parameters.AddWithValue("@settings", CreateBlobFromToken(token));
            command.Connection = CreateConnection();

            using (command.Connection)
            {
                command.Connection.Open();
                command.ExecuteNonQuery();
            }
        }

        private Byte[] CreateBlobFromToken(SecurityToken token)
        {
            Byte[] tokenBytes = null;

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // The whole object graph reachable from the token is written, so every type in it
                // must also pass the binder when read back.
                formatter.Serialize(stream, token);
                tokenBytes = stream.ToArray();            
            }
            return tokenBytes;
        }

        /// <summary>
        /// The binder limits which types the blob may produce.
        /// </summary>
        private SecurityToken CreateTokenFromBlob(Byte[] tokenBytes)
        {
            SecurityToken securityToken = null;

            using (MemoryStream stream = new MemoryStream(tokenBytes))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new SecurityTokenBinder();
                securityToken = (SecurityToken) formatter.Deserialize(stream);
            }

            return securityToken;
        }

        // Only lets types that belong to a security token be deserialized
        private sealed class SecurityTokenBinder : SerializationBinder
        {
            public override Type BindToType(String assemblyName, String typeName)
            {
                // Builds the assembly-qualified form "typeName, assemblyName"; passing false makes
                // an unresolvable name return null, which the next check turns into a
                // SerializationException.
                Type type = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName), false);

                if (type == null || !IsAllowedType(type))
                {
                    throw new SerializationException("Type not allowed in a security token: " + typeName);
                }
                return type;
            }

            private static Boolean IsAllowedType(Type type)
            {
                // Arrays are judged by their element type, so Int32[] passes because Int32 does,
                // and nested arrays recurse to the innermost element.
                if (type.IsArray)
                {
                    return IsAllowedType(type.GetElementType());
                }

                if (type.IsGenericType)
                {
                    // Each generic argument must pass on its own; one rejected argument rejects
                    // the whole type.
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowedType(argument)) { return false; }
                    }
                    // After the arguments pass, the open generic definition is checked, so List<T>
                    // counts as a core library type.
                    type = type.GetGenericTypeDefinition();
                }

                if (type.Assembly == typeof(SecurityToken).Assembly)
                {
                    return true;
                }

                // From the core library, only public System types and System.Collections.Generic
                // types pass, and delegates are excluded. For Dictionary<String, Int32>, String
                // and Int32 are public System types and the definition is in
                // System.Collections.Generic, so it is allowed. A public delegate in System such
                // as Action fails the delegate test.
                return type.Assembly == typeof(Object).Assembly
                    && !typeof(Delegate).IsAssignableFrom(type)
                    && (type.Namespace == "System.Collections.Generic" || (type.Namespace == "System" && type.IsPublic));
            }
        }
    }
}
