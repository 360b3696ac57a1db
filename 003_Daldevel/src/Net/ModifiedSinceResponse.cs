namespace Daldevel.Net
{
    public class ModifiedSinceResponse
    {
    }
}
