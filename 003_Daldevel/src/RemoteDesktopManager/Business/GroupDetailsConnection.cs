namespace Daldevel.RemoteDesktopManager.Business
{
    public class GroupDetailsConnection
    {
        public bool IsCredendialOnly { get; set; }
        public bool IsSessionToolOnly { get; set; }
    }
}
