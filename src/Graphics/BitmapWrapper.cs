/*
 * Wraps a GTK Gdk.Pixbuf behind the platform-neutral bitmap and native-image interfaces. It can
 * load the pixbuf from a file, a stream, raw image bytes or a region of another wrapper. Width and
 * Height read from the pixbuf and return 0 when it is null, and Dispose releases the same pixbuf
 * that ToImage hands out.
 */
using Core.Graphics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;
using System.IO;

namespace Daldevel.Graphics
{
    public class BitmapWrapper : IBitmapWrapper, INativeImage
    {
        public BitmapWrapper(string path)
        {
            // A missing file is not an error: NativeImage stays null and ImageName stays empty, so
            // the wrapper reports a 0 by 0 size.
            if (File.Exists(path))
            {
                NativeImage = new Gdk.Pixbuf(path);
                ImageName = Path.GetFileNameWithoutExtension(path);
            }
        }

        public BitmapWrapper(Stream stream)
        {
            NativeImage = new Gdk.Pixbuf(stream);
        }

        public BitmapWrapper(byte[] bytes, int size)
        {
            NativeImage = (Gdk.Pixbuf)ImageManager.GetImageFromImageBytes(bytes, size);
        }

        public BitmapWrapper(IBitmapWrapper original, int width, int height)
        {
            // Crops rather than scales, taking the width-by-height region whose top-left corner is
            // at (0, 0). A 16 by 16 request on a 32 by 32 image yields its upper-left quarter, and
            // the cast needs the original's ToImage to return a Pixbuf.
            NativeImage = new Gdk.Pixbuf((Gdk.Pixbuf)original.ToImage(), 0, 0, width, height);
        }

        private BitmapWrapper(Gdk.Pixbuf nativeImage, string imageName)
        {
            NativeImage = nativeImage;
            ImageName = imageName;
        }

        /// <summary>
        /// Image height in pixels
        /// </summary>
        public int Height => NativeImage?.Height ?? 0;

        /// <summary>
        /// Native image object whose type depends on the current platform (ex: System.Drawing.Image or IDGImage)
        /// </summary>
        public Gdk.Pixbuf NativeImage { get; }

        /// <summary>
        /// Image width in pixels
        /// </summary>
        public int Width => NativeImage?.Width ?? 0;

        public string ImageName { get; set; } = string.Empty;

        public virtual void Dispose()
        {
            NativeImage?.Dispose();
        }

        /// <summary>
        /// Returns the wrapped pixbuf itself, not a copy, so it can no longer be used once Dispose
        /// has run.
        /// </summary>
        public Image ToImage()
        {
            return NativeImage;
        }
    }
}
