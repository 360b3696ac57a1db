using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class Connection
    {
        public Guid ID { get; set; }
        public string IDString { get; set; }
        public ConnectionType ConnectionType { get; set; }
        public string ConnectionSubType { get; set; }
        public WebConnection Web { get; set; }
        public string HostWithPort { get; set; }
        public string WebBrowserUrl { get; set; }
        public string QuickConnectValue { get; set; }
        public string Name { get; set; }
        public string CredentialConnectionID { get; set; }
        public string CredentialDynamicValue { get; set; }
        public string HostDomain { get; set; }
        public string HostUserName { get; set; }
        public string HostPassword { get; set; }
        public RDPConnection RDP { get; set; }
        public int HostPort { get; set; }
        public string TabTitle { get; set; }
        public VPNConnection VPN { get; set; }
        public ProxyTunnelConnection ProxyTunnel { get; set; }
        public object Jetsocat { get; set; }
        public void ClearPasswordHistory()
        {
            throw new NotImplementedException();
        }
        public Connection[] Children { get; set; }
        public int SubMode { get; set; }
        public TerminalConnection Terminal { get; set; }
        public PuttyConnection Putty { get; set; }
        public EventsConnection Events { get; set; }
        public string GroupMain { get; set; }
        public string Group { get; set; }
        public void ResetGroupMain(string groupMain)
        {
            throw new NotImplementedException();
        }
        public string ParentGroupName { get; set; }
        public bool IsSubConnection { get; set; }
        public string ParentID { get; set; }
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
        public GroupDetailsConnection GroupDetails { get; set; }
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
