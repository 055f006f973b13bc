/*
 * Builds a DbDataContext on a new connection, created by the provider factory named in the
 * DbConnection entry of the app config's connection strings.
 */
using System.Configuration;
using System.Data.Common;

namespace DomainLayer
{
    public static class Base
    {
        public static DbDataContext CreateNewDX()
        {
            var setting = ConfigurationManager.ConnectionStrings["DbConnection"];
            var connection = DbProviderFactories.GetFactory(setting.ProviderName).CreateConnection();
            connection.ConnectionString = setting.ConnectionString;
            return new DbDataContext(connection);
        }
    }
}
