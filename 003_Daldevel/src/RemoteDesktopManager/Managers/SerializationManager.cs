namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SerializationManager
    {
        public static string SaveObjectToString(object obj)
        {
            throw new NotImplementedException();
        }
        public static void SaveObjectToFile(string fileName, object obj)
        {
            throw new NotImplementedException();
        }
        public static object LoadObjectFromFile(string fileName, Type type)
        {
            throw new NotImplementedException();
        }
    }
}
