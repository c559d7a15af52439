/*
 * Technical exception that wraps a SQL Server failure not treated as a concurrency conflict.
 * SqlDBUtils creates it with the message "Data access error" and keeps the SqlException as the
 * inner exception.
 */
using System;
using WelriNo.Logging;
using System.Runtime.Serialization;

namespace WelriNo.DataAccess
{
	[Serializable]
    public class DataAccessException : TechnicalException
    {
        public DataAccessException()
        {
        }

        public DataAccessException(string message)
            : base(message)
        {
        }

        public DataAccessException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that restores the exception from stored data.
        /// </summary>
        protected DataAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
	}
}
