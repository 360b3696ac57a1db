using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Gtk;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The program's messages and questions, shown as modal GTK dialogs on the GTK thread.
    /// </summary>
    public static class UIService
    {
        /// <summary>
        /// The main window, set by the start.
        /// </summary>
        public static FrmMain FrmMain { get; set; }

        /// <summary>
        /// Shows an error; always false, so callers can return it as a failed result.
        /// </summary>
        public static bool ShowErrorMessage(string message, bool x = false)
        {
            Show(MessageType.Error, ButtonsType.Ok, message);
            return false;
        }

        /// <summary>
        /// Shows an information message.
        /// </summary>
        public static void ShowMessage(string message)
        {
            Show(MessageType.Info, ButtonsType.Ok, message);
        }

        /// <summary>
        /// Shows a warning.
        /// </summary>
        public static void ShowWarningMessage(string message)
        {
            Show(MessageType.Warning, ButtonsType.Ok, message);
        }

        /// <summary>
        /// Shows a validation message.
        /// </summary>
        public static void ShowValidationMessage(string message)
        {
            Show(MessageType.Warning, ButtonsType.Ok, message);
        }

        /// <summary>
        /// Asks a yes/no question as a warning.
        /// </summary>
        public static DialogResult ShowYesNoWarningMessage(string message)
        {
            return Show(MessageType.Warning, ButtonsType.YesNo, message);
        }

        /// <summary>
        /// Asks an OK/Cancel question as a warning.
        /// </summary>
        public static DialogResult ShowOKCancelWarningMessage(string message)
        {
            return Show(MessageType.Warning, ButtonsType.OkCancel, message);
        }

        /// <summary>
        /// Shows a warning with Retry and Cancel; true when the user picks Retry.
        /// </summary>
        public static bool ShowRetryMessage(string message)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                using var dialog = new MessageDialog(null, DialogFlags.Modal, MessageType.Warning, ButtonsType.Cancel, false, "{0}", message ?? string.Empty);
                dialog.Title = MessageType.Warning.ToString();
                dialog.AddButton("Retry", ResponseType.Accept);
                var response = (ResponseType)dialog.Run();
                return response == ResponseType.Accept;
            }, false, false);
        }

        /// <summary>
        /// Lists the results of a batch action, an entry a line with its status and message, in a
        /// modal dialog closed with OK.
        /// </summary>
        public static void ShowBatchActionResults(BatchActionResults results)
        {
            ThreadManager.Invoke(() =>
            {
                var store = new ListStore(typeof(string), typeof(string), typeof(string));
                foreach (var result in results ?? new BatchActionResults())
                {
                    var connection = new[] { EngineCurrencyManager.DataSourceEngine, PrivateConnectionManager.Engine, EngineCurrencyManager.GlobalEngine }
                        .Select(e => e?.FindConnection(result.ConnectionId)).FirstOrDefault(c => c != null);
                    store.AppendValues(connection?.Name ?? result.ConnectionId.ToString(), result.Status.ToString(), result.Message ?? string.Empty);
                }

                var view = new TreeView(store);
                string[] titles = { UIResources.Entry, UIResources.Status, UIResources.Message };
                for (int i = 0; i < titles.Length; i++)
                {
                    view.AppendColumn(titles[i], new CellRendererText(), "text", i);
                }

                using var dialog = new Dialog(UIResources.BatchActionResults, null, DialogFlags.Modal, Stock.Ok, ResponseType.Ok);
                dialog.DefaultResponse = ResponseType.Ok;
                dialog.SetDefaultSize(600, 300);
                dialog.ContentArea.PackStart(new ScrolledWindow { view }, true, true, 0);
                dialog.ShowAll();
                dialog.Run();
            });
        }

        /// <summary>
        /// Asks whether to trust the certificate, showing its subject, issuer, validity,
        /// thumbprint and the status of the chain built with the given policy: accept once (OK),
        /// accept and install (Yes) or refuse (Cancel, also when the dialog is closed).
        /// </summary>
        public static DialogResult ShowCertificatePrompt(X509Certificate2 certificate, X509Chain chain)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                chain.Build(certificate);
                var status = string.Join(Environment.NewLine, chain.ChainStatus.Select(s => s.StatusInformation.Trim()));
                using var dialog = new Dialog("Certificate", null, DialogFlags.Modal,
                    "_Accept once", ResponseType.Ok, "Accept and _install", ResponseType.Yes, "_Refuse", ResponseType.Cancel);
                dialog.ContentArea.PackStart(new Label($"The certificate could not be verified.\n\nSubject: {certificate.Subject}\nIssuer: {certificate.Issuer}\n"
                    + $"Valid from {certificate.NotBefore} to {certificate.NotAfter}\nThumbprint: {certificate.Thumbprint}\n\n{status}"), true, true, 12);
                dialog.ShowAll();
                var response = (ResponseType)dialog.Run();
                return response == ResponseType.Ok ? DialogResult.OK : response == ResponseType.Yes ? DialogResult.Yes : DialogResult.Cancel;
            }, false, false);
        }

        /// <summary>
        /// Runs a modal message dialog on the GTK thread and maps its response to a DialogResult;
        /// closing the dialog gives Cancel (or No for a yes/no question).
        /// </summary>
        private static DialogResult Show(MessageType type, ButtonsType buttons, string message)
        {
            return ThreadManager.InvokeAndReturn(() =>
            {
                using var dialog = new MessageDialog(null, DialogFlags.Modal, type, buttons, false, "{0}", message ?? string.Empty);
                dialog.Title = type.ToString();
                var response = (ResponseType)dialog.Run();
                return response switch
                {
                    ResponseType.Ok => DialogResult.OK,
                    ResponseType.Yes => DialogResult.Yes,
                    ResponseType.No => DialogResult.No,
                    _ => buttons == ButtonsType.YesNo ? DialogResult.No : DialogResult.Cancel
                };
            }, false, false);
        }
    }
}
