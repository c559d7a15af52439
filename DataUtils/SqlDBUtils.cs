/*
 * SQL Server version of DbUtils, plus static helpers that open a command's connection, run the
 * command and turn SqlExceptions into the data access exceptions. A row's 8-byte timestamp travels
 * as a Guid. The bytes are doubled to fill 16, and the first 8 are taken back out when converting
 * the other way. ExecuteCommand and ExecuteScalar dispose the connection when they finish.
 * ExecuteReader leaves the connection open and hands it to the reader.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using WelriNo.DataAccess;

namespace WelriNo.DataUtils
{
    public class SqlDBUtils : DbUtils
    {
        #region SqlDBUtils Members

        public override string TimestampColumName
        {
            // Column name that ObjectFactory reads the row timestamp from.
            get { return "ts_Timestamp"; }
        }

        public override Guid CreateGuidTimestamp(object timestampValue)
        {
            return CreateGuidFromTimestamp((byte[])timestampValue);
        }

        public static Guid CreateGuidFromTimestamp(byte[] timestamp)
        {
            byte[] arrayTimestamp = new byte[16];
            // The timestamp must hold at least 8 bytes or Array.Copy throws. For example, bytes 01
            // to 08 become 01 to 08 followed by 01 to 08 again.
            Array.Copy(timestamp, arrayTimestamp, 8);
            Array.Copy(timestamp, 0, arrayTimestamp, 8, 8);
            return new Guid(arrayTimestamp);
        }

        public static byte[] CreateTimestampFromGuid(System.Guid guid)
        {
            byte[] timestamp = new byte[8];
            // ToByteArray returns the first 8 bytes in the order the Guid constructor got them, so
            // this undoes CreateGuidFromTimestamp.
            Array.Copy(guid.ToByteArray(), timestamp, 8);
            return timestamp;
        }

        public static IDataReader ExecuteReader(SqlCommand command)
        {
            try
            {
                command.Connection.Open();
                // CloseConnection closes the connection when the returned reader is closed, so the
                // caller must close or dispose the reader.
                return command.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch (SqlException ex)
            {
                // Open may itself have thrown, so the connection is closed only if it actually
                // opened.
                if (command.Connection.State == ConnectionState.Open)
                {
                    command.Connection.Close();
                }

                throw CreateDataAccessException(ex);
            }
        }

        public static void ExecuteCommand(SqlCommand command)
        {
            try
            {
                // The using block closes and disposes the command's connection whether the call
                // succeeds or throws.
                using (command.Connection)
                {
                    command.Connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (SqlException ex)
            {
                // Only SqlException is translated; any other exception propagates unchanged.
                throw CreateDataAccessException(ex);
            }
        }

        public static object ExecuteScalar(SqlCommand command)
        {
            try
            {
                using (command.Connection)
                {
                    command.Connection.Open();
                    return command.ExecuteScalar();
                }
            }
            catch (SqlException ex)
            {
                throw CreateDataAccessException(ex);
            }
        }

        public static object ConvertNullToDBNull(object value)
        {
            // Turns null into DBNull.Value so that a parameter sends a database NULL.
            if (value == null)
            {
                return DBNull.Value;
            }

            return value;
        }

        #endregion

        #region Non public members
        private static Exception CreateDataAccessException(SqlException ex)
        {
            // If any error in the collection has this number, the whole failure is treated as a
            // concurrency conflict and the SqlException is dropped.
            foreach (SqlError err in ex.Errors)
            {
                if (err.Number == (int)SqlErrorCodes.ConcurrencyError)
                {
                    return new DataAccessConcurrencyException();
                }
            }

            return new DataAccessException("Data access error", ex);
        }

        private enum SqlErrorCodes : int
        {
            ConcurrencyError = 60000
        }

        #endregion
    }
}
