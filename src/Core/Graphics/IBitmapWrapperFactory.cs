namespace Core.Graphics
{
    /// <summary>
    /// Makes the platform's bitmaps.
    /// </summary>
    public interface IBitmapWrapperFactory
    {
    }
}
