/*
 * Kinds of entry, numbered from zero in this order, so inserting a value shifts every number after
 * it.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionType
    {
        Text,
        Web,
        RDPConfigured,
        ARD,
        VNC,
        SSHShell,
        VNCSSH,
        SSHShellTelnet,
        SSHShellRSHell,
        AddOn,
        Group,
        CredentialManager,
        SessionTool,
        DataEntry,
    }
}
