namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ArrayUtils
    {
        public static string[] Empty { get; set; }
        public static bool IsNullOrEmpty<T>(T[] array)
        {
            throw new NotImplementedException();
        }
    }
}
