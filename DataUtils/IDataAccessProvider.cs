/*
 * Providers receive connection settings from DataAccessFactory and expose their column map.
 */
using System.Configuration;

namespace WelriNo.DataUtils
{
    public interface IDataAccessProvider
    {
        ConnectionStringSettings ConnectionString { get; set; }
        ConstructorMap ConstructorMap { get; }
    }
}
