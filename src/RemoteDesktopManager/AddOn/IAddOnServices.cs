namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The services that the program offers to its add-ons.
    /// </summary>
    public interface IAddOnServices
    {
        /// <summary>
        /// Decrypts a value that the add-on encrypted.
        /// </summary>
        string Decrypt(string encryptedValue, string addOnID);

        /// <summary>
        /// Encrypts a value with a key of the add-on's own.
        /// </summary>
        string Encrypt(string value, string addOnID);

        /// <summary>
        /// Puts the text on the clipboard.
        /// </summary>
        void SetClipboardText(string text);

        /// <summary>
        /// Shows an error message.
        /// </summary>
        bool ShowErrorMessage(string message);

        /// <summary>
        /// Shows a message.
        /// </summary>
        void ShowMessage(string message);
    }
}
