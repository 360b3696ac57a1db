/*
 * Registered service that builds BitmapWrapper objects. Each Create overload forwards its
 * arguments unchanged to the matching BitmapWrapper constructor, so a missing file path yields an
 * empty wrapper rather than an exception.
 */
using System.IO;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.Graphics
{
    public class BitmapWrapperFactory : IBitmapWrapperFactory, IService
    {
        public string ServiceName => "BitmapWrapperFactory";

        public IBitmapWrapper Create(string path)
        {
            return new BitmapWrapper(path);
        }

        public IBitmapWrapper Create(byte[] bytes, int size)
        {
            return new BitmapWrapper(bytes, size);
        }

        public IBitmapWrapper Create(Stream stream)
        {
            return new BitmapWrapper(stream);
        }

        public IBitmapWrapper Create(IBitmapWrapper original, int width, int height)
        {
            return new BitmapWrapper(original, width, height);
        }
    }
}
