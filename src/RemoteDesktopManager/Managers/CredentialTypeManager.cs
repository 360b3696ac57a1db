using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The credentials an entry uses.
    /// </summary>
    public static class CredentialTypeManager
    {
        /// <summary>
        /// The entry's own credentials when no credential entry is named; otherwise those of the
        /// credential entry of that id, looked up in the data source, the private vault and the
        /// global entries, or null when none holds it.
        /// </summary>
        public static CredentialInfo GetCredentialResolved(Connection connection, string credentialId)
        {
            var source = connection;
            if (!string.IsNullOrEmpty(credentialId))
            {
                source = new[] { EngineCurrencyManager.DataSourceEngine, PrivateConnectionManager.Engine, EngineCurrencyManager.GlobalEngine }
                    .Select(engine => engine?.FindConnection(credentialId))
                    .FirstOrDefault(found => found != null);
            }

            return source == null ? null : new CredentialInfo { UserName = source.HostUserName, Domain = source.HostDomain, Password = source.HostPassword };
        }
    }
}
