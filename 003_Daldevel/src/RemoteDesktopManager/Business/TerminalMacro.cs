namespace Daldevel.RemoteDesktopManager.Business
{
    public class TerminalMacro
    {
        public TerminalMacro(string macro, string x)
        {
        }
        public string Macro { get; set; }
    }
}
