using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry of a data source: a session, a folder, a credential or a data entry, with its parts.
    /// </summary>
    public class Connection
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string IDString => ID.ToString();

        public ConnectionType ConnectionType { get; set; }
        public string ConnectionSubType { get; set; }
        public WebConnection Web { get; set; } = new WebConnection();
        /// <summary>
        /// The host name or address; for a web entry, its url.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// The host, followed by ":port" when a port is set. "name:port" sets both; a value with
        /// more or fewer colons, or with no number after its colon (a url), is the host as it is.
        /// </summary>
        [XmlIgnore]
        public string HostWithPort
        {
            get { return HostPort > 0 ? Host + ":" + HostPort : Host; }
            set
            {
                var colon = value?.IndexOf(':') ?? -1;
                if (colon > 0 && colon == value.LastIndexOf(':') && int.TryParse(value.Substring(colon + 1), out var port))
                {
                    Host = value.Substring(0, colon);
                    HostPort = port;
                }
                else
                {
                    Host = value;
                }
            }
        }

        /// <summary>
        /// The url a web entry opens: its host.
        /// </summary>
        [XmlIgnore]
        public string WebBrowserUrl
        {
            get { return Host; }
            set { Host = value; }
        }

        /// <summary>
        /// The host typed in the quick connect, which $QUICK_CONNECT$ stands for.
        /// </summary>
        public string QuickConnectValue { get; set; }
        public string Name { get; set; }
        public string CredentialConnectionID { get; set; }
        public string CredentialDynamicValue { get; set; }
        public string HostDomain { get; set; }
        public string HostUserName { get; set; }
        public string HostPassword { get; set; }
        public RDPConnection RDP { get; set; } = new RDPConnection();
        /// <summary>
        /// The port; 0 or less means the session type's default.
        /// </summary>
        public int HostPort { get; set; }
        public string TabTitle { get; set; }
        public VPNConnection VPN { get; set; } = new VPNConnection();
        public ProxyTunnelConnection ProxyTunnel { get; set; } = new ProxyTunnelConnection();
        [XmlIgnore]
        public object Jetsocat { get; set; }
        /// <summary>
        /// The passwords the entry had before.
        /// </summary>
        public string[] PasswordHistory { get; set; }

        /// <summary>
        /// Forgets the passwords the entry had before.
        /// </summary>
        public void ClearPasswordHistory()
        {
            PasswordHistory = null;
        }

        /// <summary>
        /// The sub-connections carried with the entry.
        /// </summary>
        public Connection[] Children { get; set; }
        public int SubMode { get; set; }
        public TerminalConnection Terminal { get; set; } = new TerminalConnection();
        public PuttyConnection Putty { get; set; } = new PuttyConnection();
        public EventsConnection Events { get; set; } = new EventsConnection();

        private string groupMain;

        /// <summary>
        /// The main folder among the memberships; the first membership when the one set is not
        /// among them.
        /// </summary>
        public string GroupMain
        {
            get { return Groups.Contains(groupMain) ? groupMain : Groups.FirstOrDefault(); }
            set { groupMain = value; }
        }

        /// <summary>
        /// The folders the entry belongs to, separated by ';'. A folder entry's own path.
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// Makes the given folder the main one.
        /// </summary>
        public void ResetGroupMain(string groupMain)
        {
            this.groupMain = groupMain;
        }

        /// <summary>
        /// The folder holding the entry: for a folder entry the path above its own.
        /// </summary>
        [XmlIgnore]
        public string ParentGroupName => ConnectionType == ConnectionType.Group ? GroupConnectionManager.TrimLastGroup(GroupMain).NullToEmpty() : GroupMain.NullToEmpty();

        /// <summary>
        /// True for an entry held under a parent entry.
        /// </summary>
        [XmlIgnore]
        public bool IsSubConnection => !string.IsNullOrEmpty(ParentID);

        /// <summary>
        /// The id of the parent entry of a sub-connection.
        /// </summary>
        public string ParentID { get; set; }

        /// <summary>
        /// A mark held while the program runs; not saved.
        /// </summary>
        [XmlIgnore]
        public object Tag { get; set; }

        /// <summary>
        /// What to do with the entry when the data source is back online.
        /// </summary>
        public OfflineAction OfflineAction { get; set; }

        /// <summary>
        /// The folder memberships of Group, one path each.
        /// </summary>
        [XmlIgnore]
        public string[] Groups => (Group ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries);

        /// <summary>
        /// A folder of higher priority sorts before its siblings.
        /// </summary>
        public int SortPriority { get; set; }

        /// <summary>
        /// True for an entry of the global entries' data source.
        /// </summary>
        [XmlIgnore]
        public bool IsGlobal => EngineCurrencyManager.GlobalEngine?.FindConnection(ID) != null;

        /// <summary>
        /// True for a session: any type but a folder, a credential, a data entry or a session tool.
        /// The flag the callers pass changes nothing here.
        /// </summary>
        public bool IsSessionType(bool x)
        {
            return !IsGroupType(x) && !IsDataEntryType(x) && !IsCredentialType(x) && ConnectionType != ConnectionType.SessionTool;
        }

        /// <summary>
        /// True for a folder entry.
        /// </summary>
        public bool IsGroupType(bool x)
        {
            return ConnectionType == ConnectionType.Group;
        }

        /// <summary>
        /// True for a data entry.
        /// </summary>
        public bool IsDataEntryType(bool x)
        {
            return ConnectionType == ConnectionType.DataEntry;
        }

        /// <summary>
        /// True for a credential entry.
        /// </summary>
        public bool IsCredentialType(bool x)
        {
            return ConnectionType == ConnectionType.CredentialManager;
        }

        public GroupDetailsConnection GroupDetails { get; set; } = new GroupDetailsConnection();
        /// <summary>
        /// A deep copy with the same Tag; a new id unless keepID, and without its Children unless includeChildren.
        /// </summary>
        public Connection Clone(bool keepID, bool includeChildren = true)
        {
            var clone = (Connection)SerializationManager.LoadObjectFromString(SerializationManager.SaveObjectToString(this), typeof(Connection));
            clone.ResetGroupMain(groupMain);
            clone.Tag = Tag;
            if (!keepID)
            {
                clone.ID = Guid.NewGuid();
            }
            if (!includeChildren)
            {
                clone.Children = null;
            }
            return clone;
        }

        /// <summary>
        /// The path of each level of a folder path: "A\B\C" gives "A", "A\B", "A\B\C".
        /// </summary>
        public static string[] SplitGroup(string group)
        {
            string[] names = (group ?? string.Empty).Split('\\', StringSplitOptions.RemoveEmptyEntries);
            return names.Select((_, i) => string.Join("\\", names, 0, i + 1)).ToArray();
        }
    }
}
