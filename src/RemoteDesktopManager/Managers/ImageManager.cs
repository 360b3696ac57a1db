namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Images made from data.
    /// </summary>
    public static class ImageManager
    {
        /// <summary>
        /// The image in the bytes of an image file (PNG, JPEG, SVG...), read at size by size pixels.
        /// </summary>
        public static object GetImageFromImageBytes(byte[] bytes, int size)
        {
            using var loader = new Gdk.PixbufLoader(bytes, size, size);
            return loader.Pixbuf;
        }
    }
}
