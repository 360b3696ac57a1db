namespace Daldevel.RemoteDesktopManager.Forms
{
    /// <summary>
    /// The main window's layout, kept in the layout file.
    /// </summary>
    public class FrmMainLayout
    {
        /// <summary>
        /// The window's width.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// The window's height.
        /// </summary>
        public int Height { get; set; }
    }
}
