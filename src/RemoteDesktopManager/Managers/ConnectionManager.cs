using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.NativeSessions;
using RemoteDesktopManager.AddOn;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ConnectionManager
    {
        /// <summary>
        /// The entry made ready to be read before it opens; the entries here need nothing more,
        /// so it is the entry itself.
        /// </summary>
        public static Connection Prepare(Connection connection, bool a, bool b, bool c, bool d, bool e, bool f, CredentialResolveMode mode, object g, object h, object i, bool j)
        {
            return connection;
        }

        /// <summary>
        /// A new entry of that type, kept in no data source.
        /// </summary>
        public static Connection CreateConnectionDynamicInstance(ConnectionType type, bool x)
        {
            return new Connection { ConnectionType = type };
        }

        /// <summary>
        /// The password of the entry's resolved credentials, or of the entry itself when its
        /// credential entry can't be found.
        /// </summary>
        public static string ExtractPassword(Connection connection, CredentialResolveMode mode, bool x)
        {
            return ExtractCredentials(connection)?.Password;
        }

        /// <summary>
        /// The domain of the entry's resolved credentials, or of the entry itself.
        /// </summary>
        public static string ExtractDomain(Connection connection, bool x)
        {
            return ExtractCredentials(connection)?.Domain;
        }

        /// <summary>
        /// The user name of the entry's resolved credentials, or of the entry itself.
        /// </summary>
        public static string ExtractUserName(Connection connection, bool x)
        {
            return ExtractCredentials(connection)?.UserName;
        }

        private static CredentialInfo ExtractCredentials(Connection connection)
        {
            return connection == null ? null : CredentialTypeManager.GetCredentialResolved(connection, connection.CredentialConnectionID) ?? CredentialTypeManager.GetCredentialResolved(connection, null);
        }

        /// <summary>
        /// Copies of the entries and of their sub-connections with new ids; a ParentID naming a
        /// copied entry names its copy.
        /// </summary>
        public static Connection[] ChangeConnectionsIDs(Connection[] connections, object x)
        {
            var copies = connections.Select(c => c.Clone(true)).ToArray();
            var ids = new Dictionary<string, string>();
            var all = new List<Connection>();

            void Renew(Connection connection)
            {
                var oldID = connection.IDString;
                connection.ID = Guid.NewGuid();
                ids[oldID] = connection.IDString;
                all.Add(connection);
                connection.Children?.ForEach(Renew);
            }

            copies.ForEach(Renew);
            all.Where(c => c.ParentID != null && ids.ContainsKey(c.ParentID)).ForEach(c => c.ParentID = ids[c.ParentID]);
            return copies;
        }

        /// <summary>
        /// A folder entry for a path that has none in the data source; it is not saved.
        /// </summary>
        public static Connection CreateVirtualGroupConnection(string group)
        {
            return CreateGroupConnection(group);
        }

        /// <summary>
        /// A new folder entry for the path, named after its last level.
        /// </summary>
        public static Connection CreateGroupConnection(string group)
        {
            return new Connection { ConnectionType = ConnectionType.Group, Group = group, Name = GroupConnectionManager.SplitGroup(group, true).LastOrDefault() };
        }

        /// <summary>
        /// The open data source, set by the start.
        /// </summary>
        public static BaseConnectionDataSource DataSource { get; set; }

        /// <summary>
        /// Adds the entry to the data source, or replaces the entry of the same id, and writes the
        /// data file (once at the end of a batch).
        /// </summary>
        public static void SaveConnection(BaseConnectionDataSource ds, Connection connection, object x, bool a, bool b)
        {
            ds.Engine.AddOrUpdate(connection);
            ds.Save();
        }

        /// <summary>
        /// The name of a copy of the entry put in the folder: "Copy of X", numbered when the folder
        /// already has an entry of that type and name.
        /// </summary>
        public static string FormatCopyName(string name, ConnectionType type, string group, ConnectionEngine engine)
        {
            string copyName = string.Format(UIResources.CopyOfX, name);
            string candidate = copyName;
            for (int i = 2; engine.Connections.Any(c => c.ConnectionType == type && c.Name == candidate && c.GroupMain.NullToEmpty() == group.NullToEmpty()); i++)
            {
                candidate = copyName + " (" + i + ")";
            }
            return candidate;
        }

        /// <summary>
        /// Removes the entry from the data source and writes the data file.
        /// </summary>
        public static void DeleteConnection(BaseConnectionDataSource ds, Connection connection)
        {
            if (ds.Engine.Remove(connection))
            {
                ds.Save();
            }
        }

        /// <summary>
        /// Opens the entry's session, its variables applied to its host first: a web entry in the
        /// browser, VNC and ARD in a session view, RDP through the helper program in a session view
        /// (the certificate checked by CertificateManager, asking the user), a terminal entry in its terminal session (on a
        /// copy holding the host), an add-on type through its add-on.
        /// </summary>
        public static void OpenConnection(Connection connection, OpenConnectionMode mode)
        {
            var host = VariableManager.ReplaceVariables(connection.Host, connection, 0, false);

            switch (connection.ConnectionType)
            {
                case ConnectionType.Web:
                    // The entry's port goes after the url's host, unless the url holds a port of its own.
                    if (connection.HostPort > 0)
                        host = Regex.Replace(host, @"^((?:[^/]*//)?[^/?#:]*)(?=[/?#]|$)", "$1:" + connection.HostPort);
                    ServiceContainer.Resolve<WebBrowserService>().OpenBrowser(connection, connection.Web, host, WebBrowserApplication.None, mode);
                    break;

                case ConnectionType.VNC:
                case ConnectionType.ARD:
                    var vnc = new VNCSession
                    {
                        Configuration = new VNCConfiguration
                        {
                            Host = host,
                            Port = connection.HostPort > 0 ? connection.HostPort : 5900,
                            Username = connection.HostUserName,
                            Password = ToSecureString(connection.HostPassword),
                            IsAppleRemoteDesktop = connection.ConnectionType == ConnectionType.ARD
                        }
                    };
                    Open(connection, host, () => vnc.Connect() == 0, () => new SessionView(connection.TabTitle ?? connection.Name, vnc), vnc.StartUpdateProcess);
                    break;

                case ConnectionType.RDPConfigured:
                    var rdp = new RDPSandbox
                    {
                        OnVerifyRDPX509Certificate = (data, name, port, flags) => CertificateManager.ValidateCertificate(X509Certificate2.CreateFromPem(data), AuthentificationLevel.WarnMe)
                    };
                    var configuration = new RDPConfiguration
                    {
                        Host = host,
                        Port = connection.HostPort > 0 ? connection.HostPort : 3389,
                        Username = connection.HostUserName,
                        Domain = connection.HostDomain,
                        Password = connection.HostPassword,
                        UseNLA = true,
                        UseTLS = true,
                        ScreenColor = 32,
                        GatewayHostname = connection.RDP.GatewayHostname,
                        GatewayProfileUsageMethod = connection.RDP.GatewayProfileUsageMethod,
                        GatewayUsageMethod = connection.RDP.GatewayUsageMethod
                    };
                    Open(connection, host, () => rdp.Connect(configuration).Succesful || Disconnect(rdp), () => new SessionView(connection.TabTitle ?? connection.Name, rdp), () => { });
                    break;

                case ConnectionType.SSHShell:
                case ConnectionType.SSHShellTelnet:
                case ConnectionType.SSHShellRSHell:
                    var terminal = connection.Clone(true);
                    terminal.Host = host;
                    DaldevelTerminalManager.OpenSession(terminal);
                    break;

                case ConnectionType.AddOn:
                    ((ConnectionTypeManager.Find(connection) as AddOnConnectionTypeDescriptor)?.AddOn as BaseSessionAddOn)?.ConnectExternal(host);
                    break;
            }
        }

        /// <summary>
        /// Connects in the background; then shows the session's view and starts its updates, or
        /// tells that the host could not be reached.
        /// </summary>
        private static void Open(Connection connection, string host, Func<bool> connect, Func<SessionView> view, Action start)
        {
            ThreadManager.ExecuteInBackground(() =>
            {
                if (!connect())
                {
                    UIService.ShowErrorMessage(string.Format(MsgResources.UnableToConnectToX, host));
                    return;
                }

                ThreadManager.Invoke(() => view().ShowAll());
                start();
            });
        }

        /// <summary>
        /// Ends the helper of a session that did not connect; false.
        /// </summary>
        private static bool Disconnect(RDPSandbox rdp)
        {
            rdp.Disconnect();
            return false;
        }

        private static SecureString ToSecureString(string text)
        {
            var secure = new SecureString();
            foreach (var c in text ?? string.Empty)
            {
                secure.AppendChar(c);
            }

            return secure;
        }
    }
}
