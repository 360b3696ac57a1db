using Daldevel.Drawing;

namespace Core.Graphics
{
    public interface IBitmapWrapper
    {
        Image ToImage();
    }
}
