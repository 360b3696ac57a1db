namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A macro typed into a terminal session.
    /// </summary>
    public class TerminalMacro
    {
        public TerminalMacro(string macro, string x)
        {
            Macro = macro;
        }
        public string Macro { get; set; }
    }
}
