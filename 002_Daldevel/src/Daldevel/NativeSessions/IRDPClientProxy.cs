namespace Daldevel.NativeSessions
{
    public interface IRDPClientProxy
    {
    }
}
