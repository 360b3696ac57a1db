/*
 * Credential callback; ref parameters let the handler supply username, password and domain.
 */
namespace Daldevel.NativeSessions
{
    public delegate bool OnAuthentication(ref string username, ref string password, ref string domain);
}
