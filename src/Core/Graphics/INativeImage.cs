namespace Core.Graphics
{
    /// <summary>
    /// An image held in the platform's own form.
    /// </summary>
    public interface INativeImage
    {
    }
}
