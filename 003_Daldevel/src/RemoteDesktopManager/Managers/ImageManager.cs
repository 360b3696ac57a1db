namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ImageManager
    {
        public static object GetImageFromImageBytes(byte[] bytes, int size)
        {
            throw new NotImplementedException();
        }
    }
}
