using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;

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
        public string HostWithPort { get; set; }
        public string WebBrowserUrl { get; set; }
        public string QuickConnectValue { get; set; }
        public string Name { get; set; }
        public string CredentialConnectionID { get; set; }
        public string CredentialDynamicValue { get; set; }
        public string HostDomain { get; set; }
        public string HostUserName { get; set; }
        public string HostPassword { get; set; }
        public RDPConnection RDP { get; set; } = new RDPConnection();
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
        public string GroupMain { get; set; }
        public string Group { get; set; }
        public void ResetGroupMain(string groupMain)
        {
            throw new NotImplementedException();
        }
        public string ParentGroupName { get; set; }
        public bool IsSubConnection { get; set; }
        public string ParentID { get; set; }
        [XmlIgnore]
        public object Tag { get; set; }
        public OfflineAction OfflineAction { get; set; }
        public string[] Groups { get; set; }
        public int SortPriority { get; set; }
        public bool IsGlobal { get; set; }
        public bool IsSessionType(bool x)
        {
            throw new NotImplementedException();
        }
        public bool IsGroupType(bool x)
        {
            throw new NotImplementedException();
        }
        public bool IsDataEntryType(bool x)
        {
            throw new NotImplementedException();
        }
        public bool IsCredentialType(bool x)
        {
            throw new NotImplementedException();
        }
        public GroupDetailsConnection GroupDetails { get; set; } = new GroupDetailsConnection();
        public Connection Clone(bool a)
        {
            throw new NotImplementedException();
        }
        public Connection Clone(bool a, bool b)
        {
            throw new NotImplementedException();
        }
        public static string[] SplitGroup(string group)
        {
            throw new NotImplementedException();
        }
    }
}
