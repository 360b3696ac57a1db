using Xunit;

namespace Daldevel.Tests
{
    public class CertificateManagerTests
    {
        /// <summary>
        /// Waits for the window of that title, focuses it and types the keys, as a person would.
        /// </summary>
        internal static void AnswerDialog(string title, string keys)
        {
            ClipboardManagerTests.Run("xdotool", $"search --sync --onlyvisible --name ^{title}$ windowfocus --sync key --delay 100 {keys}");
        }
    }
}
