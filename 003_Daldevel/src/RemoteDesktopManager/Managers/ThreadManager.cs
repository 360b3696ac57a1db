namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ThreadManager
    {
        public static void Invoke(Action action, bool a = false, bool b = false)
        {
            throw new NotImplementedException();
        }
        public static T InvokeAndReturn<T>(Func<T> func, bool a, bool b)
        {
            throw new NotImplementedException();
        }
        public static void ExecuteInBackground(Action action)
        {
            throw new NotImplementedException();
        }
    }
}
