/*
 * How credentials are resolved; SkipResolution is 0, the default.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum CredentialResolveMode
    {
        SkipResolution,
        PasswordForMouseAndKeyboard,
        PasswordForKeyboard,
    }
}
