/*
 * Exception for a data access concurrency conflict. SqlDBUtils returns it, with no message and no
 * inner exception, when any error in a SqlException has number 60000.
 */
using System;
using System.Runtime.Serialization;
using WelriNo.Logging;

namespace WelriNo.DataAccess
{
    [Serializable]
    public class DataAccessConcurrencyException : FunctionalException
    {
        public DataAccessConcurrencyException()
        {
        }

        public DataAccessConcurrencyException(string message)
            : base(message)
        {
        }

        public DataAccessConcurrencyException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that rebuilds the exception from stored data.
        /// </summary>
        protected DataAccessConcurrencyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
