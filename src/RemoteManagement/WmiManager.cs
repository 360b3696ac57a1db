/*
 * Camera lookups that find nothing: ContainsCameraID returns false for any ids, and
 * GetConnectedCameras returns string.Empty passed through ToSingleArray.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteManagement
{
    public static class WmiManager
    {
        public static bool ContainsCameraID(string ids)
        {
            return false;
        }

        internal static string[] GetConnectedCameras()
        {
            return string.Empty.ToSingleArray();
        }
    }
}
