/*
 * Reads and writes the GTK clipboard and the primary selection, mostly through ThreadManager on
 * the UI thread, and clears copied text after a countdown. Copies go either straight to the
 * clipboard as text or through a data callback that hands out one queued value per paste request.
 * A static constructor subscribes to clipboard owner changes, which it forwards with the
 * clipboard's text to Listeners, and to Services.Application.Tick, which drives the countdown in
 * CurrentClearClipboardDelay. Connections are copied as serialized text and pasted back through
 * the import manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Gdk;
using Gtk;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ClipboardManager
    {
        public enum Selection
        {
            CLIPBOARD,
            PRIMARY
        }

        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        private const string RDMFormat = "RDMXmlFormat";

        private static ClipboardEventDisabler disabler;

        public static event EventHandler<string> Listeners;

        /// <summary>
        /// Values served by the callback given to SetWithData in CopySecure, one per paste request,
        /// in order.
        /// </summary>
        private static readonly Queue<string> ClipboardData = new Queue<string>();

        public static bool CanPaste => ThreadManager.InvokeAndReturn(() => GetClipboard()?.WaitIsTextAvailable() ?? false, false, false);

        /// <summary>
        /// Runs on first use of the class. The delay starts at -1, which Tick treats as "no clear
        /// pending".
        /// </summary>
        static ClipboardManager()
        {
            MonitorClipboard();
            CurrentClearClipboardDelay = -1;
            Services.Application.Tick += Tick;
        }

        /// <summary>
        /// Counted in calls to Tick, not in seconds; -1 means no clear is pending.
        /// </summary>
        public static int CurrentClearClipboardDelay { get; private set; }

        public static int DefaultClearClipboardDelay => OptionManager.Options.ClearClipboardDelay;

        /// <summary>
        /// Builds an RDMExport (Version 2 with DataSourceManager.DBID) from the connections and
        /// writes it as clipboard text. When ChangeID is false the list holds the caller's own
        /// objects, so unless ResolveVariables replaces an entry, clearing password history and
        /// children changes the caller's connections too.
        /// </summary>
        public static void Copy(Connection[] connections, Connection[] currentSelection, ConnectionCopyParameters copyParameters)
        {
            var exportedConnections = new List<Connection>();

            ActionManager.ResolveSensitivesAndPasswords(connections);
            exportedConnections.AddRange(copyParameters.ChangeID ? ConnectionManager.ChangeConnectionsIDs(connections, null) : connections);

            for (var index = 0; index < exportedConnections.Count; index++)
            {
                var exportedConnection = exportedConnections[index];
                if(copyParameters.ResolveVariables)
                {
                    exportedConnection = VariableManager.ApplyVariables(false,
                        false,
                        exportedConnection,
                        0,
                        true);
                    exportedConnections[index] = exportedConnection;
                }

                if(!copyParameters.IncludePasswordHistory)
                {
                    exportedConnection.ClearPasswordHistory();
                }

                if(!copyParameters.IncludeSubConnections)
                {
                    exportedConnection.Children = Array.Empty<Connection>();
                }
            }

            GroupConnectionTypeManager.TrimGroupsFromSelection(exportedConnections.ToArray(), exportedConnections.ToArray());

            SetText(SerializationManager.SaveObjectToString(new RDMExport()
            {
                Version = 2,
                Connections = exportedConnections.ToArray(),
                DatabaseID = DataSourceManager.DBID
            }));
        }

        /// <summary>
        /// Copy a string to the clipboard with the copy method setting
        /// </summary>
        public static bool Copy(string value, bool isSensitive = false, bool showEmptyMessage = false, ClipboardCopyMethod forceMethod = ClipboardCopyMethod.UserSetting)
        {
            // UserSetting is resolved from the options before choosing a path; any method other
            // than Legacy uses the queued secure copy.
            if (forceMethod == ClipboardCopyMethod.UserSetting)
                forceMethod = OptionManager.Options.ClipboardCopy;

            if (forceMethod == ClipboardCopyMethod.Legacy)
                return CopyLegacy(value, isSensitive, showEmptyMessage);

            return CopySecure(new[] { (value, isSensitive) }, showEmptyMessage);
        }

        public static bool Copy((string value, bool isSensitive)[] properties, bool showEmptyMessage = false)
        {
            return CopySecure(properties, showEmptyMessage);
        }

        /// <summary>
        /// Asynchronous: onTextReceived runs when GTK delivers the text, which may be null when no
        /// text is available.
        /// </summary>
        public static void GetText(Action<string> onTextReceived, Selection selection = Selection.CLIPBOARD)
        {
            var clipboard = GetClipboard(selection);
            clipboard.RequestText((_, text) =>
                                  {
                                      onTextReceived(text);
                                  });
        }

        /// <summary>
        /// Blocks until the text arrives, running the wait through ThreadManager.
        /// </summary>
        public static string GetText(Selection selection = Selection.CLIPBOARD)
        {
            return ThreadManager.InvokeAndReturn(() => GetClipboard(selection).WaitForText(), false, false);
        }

        /// <summary>
        /// The content is read as tab-separated role names; it counts as roles when at least one
        /// survives FormatRolesForStorage.
        /// </summary>
        public static bool IsContentUserRole(string content)
        {
            if (string.IsNullOrEmpty(content))
                return false;

            return SecurityRoleManager.FormatRolesForStorage(content.Split('\t')).Length > 0;
        }

        /// <summary>
        /// Empty clipboard text, a failed import or an import result with nothing returns null;
        /// import exceptions are swallowed.
        /// </summary>
        public static Connection[] Paste(string currentGroup)
        {
            var text = GetText();

            if (string.IsNullOrEmpty(text))
                return null;

            try
            {
                var importResult = ImportExportManager.ImportFromRDMString(currentGroup, text);
                return importResult?.Added;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Always returns true; failures inside the invoked action are not reported back.
        /// </summary>
        public static bool SetText(string text, Selection selection = Selection.CLIPBOARD)
        {
            ThreadManager.Invoke(() =>
                                 {
                                     var clipboard = GetClipboard(selection);
                                     clipboard.Text = text;
                                 }, false, false);
            return true;
        }

        /// <summary>
        /// Example with a delay of 3 after a copy: the first three ticks count 3 to 0, and the
        /// fourth sees 0, resets to -1 and clears, so the clear comes one tick after the counter
        /// reaches zero. While no clear is pending, each tick calls EnableClipboard.
        /// </summary>
        public static void Tick()
        {
            if (CurrentClearClipboardDelay < 0)
            {
                EnableClipboard();
            }
            else if (CurrentClearClipboardDelay == 0)
            {
                CurrentClearClipboardDelay = -1;
                Clear();
            }
            else
            {
                CurrentClearClipboardDelay--;
            }
        }

        private static bool Clear()
        {
            ThreadManager.Invoke(() => GetClipboard().Clear(), false, false);
            return true;
        }

        /// <summary>
        /// An empty value returns false and may show a message. The countdown is only restarted
        /// when the option delay is positive; otherwise any countdown already running continues.
        /// </summary>
        private static bool CopyLegacy(string value, bool isSensitive, bool showEmptyMessage)
        {
            if (string.IsNullOrEmpty(value))
            {
                if (showEmptyMessage)
                    UIService.ShowMessage(MsgResources.NothingToCopyToTtheClipboard);
                return false;
            }

            value = ActionManager.ResolveSensitiveOrPassword(value, isSensitive);
            if (DefaultClearClipboardDelay > 0)
                CurrentClearClipboardDelay = DefaultClearClipboardDelay;
            return SetText(value);
        }

        /// <summary>
        /// Only the first value is checked for emptiness; later empty values are queued as they
        /// are. Each value is resolved before the clipboard is claimed.
        /// </summary>
        private static bool CopySecure((string value, bool isSensitive)[] properties, bool showEmptyMessage = false)
        {
            if (ArrayUtils.IsNullOrEmpty(properties) || string.IsNullOrEmpty(properties[0].value))
            {
                if (showEmptyMessage)
                    UIService.ShowMessage(MsgResources.NothingToCopyToTtheClipboard);
                return false;
            }

            var values = properties.Select(p =>
                                           {
                                               return ActionManager.ResolveSensitiveOrPassword(p.value, p.isSensitive);
                                           })
                                   .ToArray();

            var clipboard = GetClipboard();

            // The get callback dequeues one value per request for UTF8_STRING; once the queue is
            // empty, the next request clears the clipboard instead of answering. The clear
            // callback empties the queue when this app loses ownership.
            clipboard.SetWithData(new[] { new TargetEntry("UTF8_STRING", TargetFlags.App | TargetFlags.OtherApp, 0) },
                (clip, data, info) =>
                {
                    if (ClipboardData.Count == 0)
                    {
                        clip.Clear();
                        return;
                    }

                    if (data.Target.Name == "UTF8_STRING")
                    {
                        data.Text = ClipboardData.Dequeue();
                    }
                },
                (clip)=> { ClipboardData.Clear(); });

            // Filling happens after SetWithData because replacing a clipboard owner set through
            // SetWithData runs the earlier owner's clear callback, which would empty the new
            // queue. Example for two values "a" and "b": the queue is "", "a", "b", so paste
            // requests receive "", then "a", then "b", and a fourth request clears the clipboard.
            ClipboardData.Clear();
            ClipboardData.Enqueue(string.Empty);
            values.ForEach(value => { ClipboardData.Enqueue(value); });

            if (DefaultClearClipboardDelay > 0)
                CurrentClearClipboardDelay = DefaultClearClipboardDelay;
            return true;
        }

        private static void DisableClipboard()
        {
            disabler?.Dispose(false);
            disabler = new ClipboardEventDisabler();
        }

        private static void EnableClipboard()
        {
            disabler?.Dispose(true);
            disabler = null;
        }

        /// <summary>
        /// Selection.PRIMARY maps to the primary selection (the current text selection), CLIPBOARD
        /// to the regular clipboard.
        /// </summary>
        private static Clipboard GetClipboard(Selection selection = Selection.CLIPBOARD)
        {
            return Clipboard.Get(Atom.Intern(selection == Selection.CLIPBOARD
                ? Gdk.Selection.Clipboard
                : Gdk.Selection.Primary, false));
        }

        /// <summary>
        /// The handler reads the text synchronously inside the owner-change event and passes the
        /// clipboard as sender, so Listeners also fires after this class's own copies and clears.
        /// </summary>
        private static void MonitorClipboard()
        {
            ThreadManager.Invoke(() =>
                                 {
                                     var clipboard = GetClipboard();
                                     clipboard.OwnerChange += (sender, args) =>
                                                              {
                                                                  var cb = (Clipboard)sender;
                                                                  var text = cb.WaitForText();
                                                                  Listeners?.Invoke(sender, text);
                                                              };
                                 }, false, false);
        }

        private sealed class ClipboardEventDisabler : IDisposable
        {
            public void Dispose(bool clear)
            {
                Dispose();
            }

            public void Dispose()
            {
            }
        }
    }
}
