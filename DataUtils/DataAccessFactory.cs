using System;
using System.Reflection;
using System.Collections.Concurrent;
using System.Configuration;

namespace WelriNo.DataUtils
{
	public static class DataAccessFactory
    {
        private static readonly string ProviderNameConfigurationSetting = "ProviderName";
        /// <summary>
        /// Maps the built type name to the resolved Type. A name that cannot be found is cached as
        /// null and never looked up again. Safe to read while another thread adds to it.
        /// </summary>
        private static ConcurrentDictionary<string, Type> _providerCache = null;
        private static string _providerTypeString = null;
        private static ConnectionStringSettings _connectionString = null;

        static DataAccessFactory()
        {
            _providerCache = new ConcurrentDictionary<string, Type>();
            // The ProviderName setting picks the namespace segment of the provider type and also
            // the name of the connection string.
            _providerTypeString = ConfigurationManager.AppSettings[ProviderNameConfigurationSetting];
        }

        public static T CreateProvider<T>() where T : IDataAccessProvider
        {
            Type providerBaseType = typeof(T);
            string typeString = CreateCacheKey(providerBaseType);
            IDataAccessProvider provider = null;

            // Double-checked lock: the first check avoids locking on cache hits, and the second
            // stops two threads from both looking up the same key.
            if (!_providerCache.ContainsKey(typeString))
            {
                lock (_providerCache)
                {
                    if (!_providerCache.ContainsKey(typeString))
                    {
                        Type providerType = Type.GetType(typeString);
                        
                        // Type.GetType looks only in the calling assembly and mscorlib unless the
                        // name is assembly-qualified, so every loaded assembly is searched too.
                        if (providerType == null)
                        {
                            // We need to search all assemblies to find the type
                            Assembly[] assemblies = 
                                AppDomain.CurrentDomain.GetAssemblies();

                            foreach (Assembly a in assemblies)
                            {
                                providerType = a.GetType(typeString);
                                if (providerType != null)
                                {
                                    break;
                                }
                            }
                        }

                        _providerCache.TryAdd(typeString, providerType);
                    }
                }
            }

            // A null cached type makes Activator.CreateInstance throw.
            Type outputType = _providerCache[typeString];
            provider = CreateProvider(outputType);

            return (T)provider;
        }

        #region Non public members

        private static string CreateCacheKey(Type providerBaseType)
        {
            // Example: an interface in the namespace Data with ProviderName "Sql" and the name
            // IPageProvider gives "Data.Sql.IPageProvider".
            return string.Format("{0}.{1}.{2}", 
                providerBaseType.Namespace,
                _providerTypeString,
                providerBaseType.Name);
        }

        private static IDataAccessProvider CreateProvider(Type type)
        {
            IDataAccessProvider provider = (IDataAccessProvider)Activator.CreateInstance(type);

            // We create the instance of the provider and populate it 
            // with the connection string.
            provider.ConnectionString = ConnectionString;
            return provider;
        }

        private static ConnectionStringSettings ConnectionString
        {
            get
            {
                // Stays null while no connection string matches, so the search runs again on each
                // call.
                if (_connectionString == null)
                {
                    foreach (ConnectionStringSettings css in ConfigurationManager.ConnectionStrings)
                    {
                        if (css.Name == _providerTypeString)
                        {
                            _connectionString = css;
                            break;
                        }
                    }
                }

                return _connectionString;
            }
        }

        #endregion
    }
}
