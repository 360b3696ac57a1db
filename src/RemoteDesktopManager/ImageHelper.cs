/*
 * Renders SVG text into a pixbuf of size by size. It feeds the text's UTF-8 bytes to a
 * PixbufLoader, reads the result, then closes and disposes the loader.
 */
using Gdk;
using System.Text;

namespace Daldevel.RemoteDesktopManager
{
    public static class ImageHelper
    {
        public static Pixbuf CreateImageFromSVGContent(string content, int size)
        {
            var loader = new PixbufLoader(Encoding.UTF8.GetBytes(content), size, size);

            try
            {
                return loader.Pixbuf;
            }
            finally
            {
                loader.Close();
                loader.Dispose();
            }
        }
    }
}
