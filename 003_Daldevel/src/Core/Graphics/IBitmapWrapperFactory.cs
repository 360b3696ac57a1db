namespace Core.Graphics
{
    public interface IBitmapWrapperFactory
    {
    }
}
