using Daldevel.Drawing;

namespace Core.Graphics
{
    /// <summary>
    /// A bitmap of the platform.
    /// </summary>
    public interface IBitmapWrapper
    {
        /// <summary>
        /// The bitmap as an image of the program.
        /// </summary>
        Image ToImage();
    }
}
