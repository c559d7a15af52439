/*
 * Base for providers that DataAccessFactory creates and fills with connection settings. It builds
 * connections of any IDbConnection type from those settings and leaves the column map to
 * subclasses.
 */
using System.Data;
using System.Configuration;

namespace WelriNo.DataUtils
{
    public abstract class DataAccessProviderBase : IDataAccessProvider
    {
        #region IDataAccessProvider Members

        private ConnectionStringSettings _connectionString;

        public ConnectionStringSettings ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        #endregion

        protected T CreateConnection<T>() where T: IDbConnection, new()
        {
            // For a reference type default(T) is null, so new T() runs; a value-type connection
            // uses default(T) instead.
            T connection = default(T) != null ? 
                default(T) : 
                new T();

            // ConnectionString must be set first; if it is null this throws
            // NullReferenceException.
            connection.ConnectionString = _connectionString.ConnectionString;
            return connection;
        }

        #region IDataAccessProvider Members

        public abstract ConstructorMap ConstructorMap { get; }

        #endregion
    }
}
