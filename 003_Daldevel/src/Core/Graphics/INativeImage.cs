namespace Core.Graphics
{
    public interface INativeImage
    {
    }
}
