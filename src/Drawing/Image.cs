namespace Daldevel.Drawing
{
    /// <summary>
    /// An image of the program, held as a GDK pixbuf.
    /// </summary>
    public class Image
    {
        private Image(Gdk.Pixbuf pixbuf)
        {
            Pixbuf = pixbuf;
        }

        /// <summary>
        /// The pixbuf of the image.
        /// </summary>
        public Gdk.Pixbuf Pixbuf { get; }

        /// <summary>
        /// The image of a pixbuf; null for null.
        /// </summary>
        public static implicit operator Image(Gdk.Pixbuf pixbuf) => pixbuf == null ? null : new Image(pixbuf);

        /// <summary>
        /// The pixbuf of an image; null for null.
        /// </summary>
        public static explicit operator Gdk.Pixbuf(Image image) => image?.Pixbuf;
    }
}
