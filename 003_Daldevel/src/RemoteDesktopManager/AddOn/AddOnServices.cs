namespace RemoteDesktopManager.AddOn
{
    public static class AddOnServices
    {
        public static void Init(IAddOnServices services)
        {
            throw new NotImplementedException();
        }
    }
}
