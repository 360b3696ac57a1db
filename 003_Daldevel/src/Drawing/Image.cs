namespace Daldevel.Drawing
{
    public class Image
    {
        public static implicit operator Image(Gdk.Pixbuf pixbuf) => throw new NotImplementedException();
        public static explicit operator Gdk.Pixbuf(Image image) => throw new NotImplementedException();
    }
}
