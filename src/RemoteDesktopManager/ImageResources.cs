using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The program's images: blank placeholders, 16 pixels for the small ones and 32 for the large.
    /// </summary>
    public static class ImageResources
    {
        public static Image SessionAzureStorageLarge => Blank(32);
        public static Image SessionAzureStorageSmall => Blank(16);
        public static Image BatchActionAutomaticAutofillWebSmall => Blank(16);
        public static Image BatchActionAutomaticAutofillWebLarge => Blank(32);
        public static Image SessionVMwareVmrcConsoleLarge => Blank(32);
        public static Image SessionVMwareVmrcConsoleSmall => Blank(16);
        public static Image RibbonEditBatchLarge => Blank(32);
        public static Image SessionExplorerLarge => Blank(32);
        public static Image SessionExplorerSmall => Blank(16);
        public static Image ApplicationSmall => Blank(16);
        public static Image ApplicationLarge => Blank(32);

        /// <summary>
        /// A transparent square image of that size.
        /// </summary>
        private static Image Blank(int size)
        {
            var pixbuf = new Gdk.Pixbuf(Gdk.Colorspace.Rgb, true, 8, size, size);
            pixbuf.Fill(0);
            return pixbuf;
        }
    }
}
