/*
 * Tests folder handling in the connection manager on small data files written for each test and
 * opened as the program's data source. Moves and copies go through MoveConnections. Each result is
 * read back from the saved file with a fresh data source, so the asserts check what was written
 * rather than objects in memory. Dialogs are answered by xdotool in a background task started
 * before the call that shows them. Folder paths use a backslash between levels and a semicolon
 * between the several folders of one entry.
 */
using System.Diagnostics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Client;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Xunit;

namespace Daldevel.Tests
{
    public class GroupConnectionManagerTests : IDisposable
    {
        /// <summary>
        /// The data source in place before the test; it is restored in Dispose because Open
        /// replaces the shared one.
        /// </summary>
        private readonly BaseConnectionDataSource original;

        public GroupConnectionManagerTests()
        {
            GtkFixture.Start();
            original = ConnectionManager.DataSource;
        }

        /// <summary>
        /// Gives back the program's data source; closes the main window.
        /// </summary>
        public void Dispose()
        {
            ConnectionManager.DataSource = original;
            ThreadManager.Invoke(() => UIService.FrmMain?.Dispose());
            UIService.FrmMain = null;
        }

        /// <summary>
        /// A data file written by hand ("Type|Name|Group[|parent's index]"), opened as the data source.
        /// </summary>
        private static BaseConnectionDataSource Open(params string[] entries)
        {
            // IDs are made up front so a parent index can refer to any entry in the list; for
            // example, "SSHShell|s|A|4" makes s the child of the fifth entry.
            var ids = entries.Select(_ => Guid.NewGuid().ToString()).ToArray();
            // Fields go into the XML as written, so names and folders must not contain XML special
            // characters.
            var xml = string.Concat(entries.Select(e => e.Split('|')).Select((f, i) =>
                $"<Connection><ID>{ids[i]}</ID><ConnectionType>{f[0]}</ConnectionType><Name>{f[1]}</Name><Group>{f[2]}</Group>"
                + (f.Length > 3 ? $"<ParentID>{ids[int.Parse(f[3])]}</ParentID>" : "") + "</Connection>"));
            // A fresh temporary directory for each call keeps each test's file separate.
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "data.rdm");
            File.WriteAllText(file, $"<RDMExport><Version>2</Version><Connections>{xml}</Connections></RDMExport>");
            // Assigning ConnectionManager.DataSource here is what the managers under test then act
            // on.
            return ConnectionManager.DataSource = new BaseConnectionDataSource(file);
        }

        /// <summary>
        /// The entries of the saved file, by name.
        /// </summary>
        private static ILookup<string, Connection> Saved(BaseConnectionDataSource ds)
        {
            // Grouped by name because a copy can leave two entries with the same name, such as two
            // folders called A.
            return new BaseConnectionDataSource(ds.FileName).Engine.Connections.ToLookup(c => c.Name);
        }

        /// <summary>
        /// Answers the dialog of that title with the key, as a person would; 0 once done.
        /// </summary>
        private static Task<int> Answer(string title, string key) => Task.Run(() =>
        {
            // timeout ends xdotool after 10 seconds with a non-zero exit code. search --sync waits
            // for a visible window whose whole name matches the title as a regular expression, and
            // the key is sent only after that window has focus.
            using var p = Process.Start("timeout", $"10 xdotool search --sync --onlyvisible --name ^{title}$ windowfocus --sync key {key}");
            p.WaitForExit();
            return p.ExitCode;
        });

        [Fact]
        public void MoveAndCopyFolder()
        {
            var ds = Open("Group|A|A", "RDPConfigured|e1|A", "Group|S|A\\S", "SSHShell|e2|A\\S", "Group|B|B", "Group|AB|AB");
            // Moving folders A and AB into B takes A's whole subtree along, while AB, whose name
            // only starts with A, gets its own path B\AB.
            GroupConnectionManager.MoveConnections(ds, null, "B", [], ["A", "AB"]);
            var saved = Saved(ds);
            Assert.Equal(["B\\A", "B\\A\\S", "B\\A", "B\\A\\S", "B", "B\\AB"], new[] { "A", "S", "e1", "e2", "B", "AB" }.Select(n => saved[n].Single().Group));

            // Copying B\A to the root leaves the original in place and adds a second folder A,
            // holding copies named "Copy of" plus the original name, with new IDs.
            GroupConnectionManager.MoveConnections(ds, null, "", [], ["B\\A"], copy: true);
            saved = Saved(ds);
            Assert.Equal(["A", "B\\A"], saved["A"].Select(c => c.Group).Order());
            Assert.Equal(["A", "A\\S"], new[] { "Copy of e1", "Copy of e2" }.Select(n => saved[n].Single().Group));
            Assert.NotEqual(saved["e1"].Single().ID, saved["Copy of e1"].Single().ID);
            // The original e2 stays in B\A\S after the copy.
            Assert.Equal("B\\A\\S", saved["e2"].Single().Group);
        }

        [Fact]
        public async Task FolderIntoItsChildIsRefusedOthersMove()
        {
            var ds = Open("Group|A|A", "Group|S|A\\S", "Group|C|C", "Web|w|C");
            // Started before the move, which waits on the warning; alt+o answers OK.
            var answered = Answer("Warning", "alt+o");
            // A cannot move into its own subfolder A\S, so it stays put, while C and its entry w
            // still move.
            GroupConnectionManager.MoveConnections(ds, null, "A\\S", [], ["A", "C"]);
            Assert.Equal(0, await answered);
            var saved = Saved(ds);
            Assert.Equal("A", saved["A"].Single().Group);
            Assert.Equal("A\\S\\C", saved["C"].Single().Group);
            Assert.Equal("A\\S\\C", saved["w"].Single().Group);
        }

        [Fact]
        public async Task FolderOfTheSameNameWarnsThenMerges()
        {
            var ds = Open("Group|A|A", "Web|e1|A", "Group|B|B", "Group|A|B\\A", "Web|e2|B\\A");
            // alt+y accepts merging A into the existing B\A, which leaves a single folder A
            // holding both e1 and e2.
            var answered = Answer("Warning", "alt+y");
            GroupConnectionManager.MoveConnections(ds, null, "B", [], ["A"]);
            Assert.Equal(0, await answered);
            var saved = Saved(ds);
            Assert.Equal("B\\A", saved["A"].Single().Group);
            Assert.Equal(["B\\A", "B\\A"], new[] { "e1", "e2" }.Select(n => saved[n].Single().Group));
        }

        /// <summary>
        /// The main window, with the nodes picked selected in its data source tree.
        /// </summary>
        private static void Select(Func<ConnectionTree.Node, bool> pick)
        {
            ThreadManager.Invoke(() =>
            {
                // The main window is made once and reused; Dispose disposes it after the test.
                UIService.FrmMain ??= new FrmMain();
                UIService.FrmMain.RefreshView(false);
                var tree = UIService.FrmMain.CurrentAllConnectionTree;
                // Column 1 of the tree model holds the node, and returning false lets Foreach
                // visit every row, so all matching rows end up selected.
                tree.Model.Foreach((model, path, iter) =>
                {
                    if (pick((ConnectionTree.Node)model.GetValue(iter, 1)))
                    {
                        tree.Selection.SelectPath(path);
                    }
                    return false;
                });
            });
        }

        /// <summary>
        /// Gives the name of a connection tag, otherwise the tag's text, and null for nodes without
        /// a tag.
        /// </summary>
        private static string Tag(ITreeListNode node) => ((node as ITagNode)?.Tag as Connection)?.Name ?? (node as ITagNode)?.Tag?.ToString();

        [Fact]
        public void SelectedEntriesMoveFromTheirSelectedFolder()
        {
            // "two" sits in both A and B, and s is the child of p.
            var ds = Open("Group|A|A", "Group|B|B", "Group|C|C", "Web|two|A;B", "RDPConfigured|p|A", "SSHShell|s|A|4", "Group|D|D", "VNC|d|D");
            // Each pair picks a node by its own tag and its parent's tag, so "two" is selected
            // only under B and s only under p.
            Select(n => (Tag(n), Tag(n.ParentNode)) is ("two", "B") or ("p", "A") or ("s", "p") or ("D", "0"));
            var selected = ds.Engine.Connections.Where(c => c.Name is "two" or "p" or "s").ToArray();
            // Passing the tree lets the move use where each entry was selected, which is why only
            // one of the folders of "two" changes.
            ThreadManager.Invoke(() => GroupConnectionManager.MoveConnections(ds, UIService.FrmMain.CurrentAllConnectionTree, "C", selected, ["D"]));
            var saved = Saved(ds);
            // Only the selected B membership of "two" becomes C; A is kept and stays its main
            // folder.
            Assert.Equal(("A;C", "A"), (saved["two"].Single().Group, saved["two"].Single().GroupMain));
            Assert.Equal(["C", "C", "C\\D", "C\\D"], new[] { "p", "s", "D", "d" }.Select(n => saved[n].Single().Group));
            // s moves with p and stays its child.
            Assert.Equal(saved["p"].Single().IDString, saved["s"].Single().ParentID);

            Select(n => Tag(n) == "s");
            // When s alone is picked under p and moved to A, it leaves p and its ParentID is
            // cleared.
            ThreadManager.Invoke(() => GroupConnectionManager.MoveConnections(ds, UIService.FrmMain.CurrentAllConnectionTree, "A", ds.Engine.Connections.Where(c => c.Name == "s").ToArray(), []));
            Assert.Equal(("A", null), (Saved(ds)["s"].Single().Group, Saved(ds)["s"].Single().ParentID));
        }

        [Fact]
        public async Task BatchActionSetsWebAutofillAndFailsOthers()
        {
            var ds = Open("Web|w|A", "RDPConfigured|r|A");
            // Opens the main window with nothing selected before the batch action runs.
            Select(_ => false);
            var action = BatchActionManager.Actions.OfType<BatchActionAutomaticWeb>().Single();
            var results = new BatchActionResults();
            // The automatic web action runs on each entry separately, with setup made for that
            // entry alone.
            results.AddRange(ds.Engine.Connections.Select(c => BatchActionManager.ExecuteBatchAction(action, c, action.Setup([c]))));
            var web = Saved(ds)["w"].Single().Web;
            // The web entry gets the [UserName] and [Password] placeholders as its control IDs,
            // while the RDP entry fails with the could-not-be-executed message.
            Assert.Equal(("[UserName]", "[Password]"), (web.UserNameControlId, web.PasswordControlId));
            Assert.Equal([BatchActionResultStatus.Success, BatchActionResultStatus.Fail], results.Select(r => r.Status));
            Assert.Equal(MsgResources.BatchActionCouldNotBeExecuted, results[1].Message);
            // The title goes unquoted into xdotool's arguments, so its spaces become dots, and
            // each dot matches any character in the pattern.
            var answered = Answer(UIResources.BatchActionResults.Replace(' ', '.'), "alt+o");
            action.Commit(results);
            Assert.Equal(0, await answered);
        }

        [Fact]
        public void GroupListMakesVirtualFoldersAndSortsFoldersFirst()
        {
            var ds = Open("Web|w|X\\Y", "Group|B|B", "Group|A10|A10", "Group|A2|A2", "RDPConfigured|r|B");
            // Turned off only for this call and back on afterwards, because the option is shared
            // by all tests.
            OptionManager.Options.UseDefaultSort = false;
            var list = GroupConnectionManager.GetConnectionGroupList(ds.Engine, ds.Engine.Connections);
            OptionManager.Options.UseDefaultSort = true;
            // Only folders come back, with A2 before A10; X, which has no entry of its own, and
            // X\Y appear as made-up folder entries.
            Assert.Equal(["A2", "A10", "B", "X", "X\\Y"], list.Select(c => c.GroupMain));
            // The made-up entry for X\Y is not in the engine and is named after its last level, Y.
            Assert.Null(ds.Engine.FindConnection(list[4].ID));
            Assert.Equal("Y", list[4].Name);
        }

        [Fact]
        public void FolderQueries()
        {
            var ds = Open("Group|A|A", "Group|S|A\\S", "CredentialManager|cred|K\\L", "SessionTool|tool|T", "Web|w|A\\S", "Web|x|A");
            var all = ds.Engine.Connections;
            Assert.Equal(["w"], GroupConnectionManager.GetConnectionsInGroup("A", true, "W").Select(c => c.Name));
            // Only S, the direct subfolder of A, is returned, not the entries stored in A.
            Assert.Equal(["S"], GroupConnectionManager.GetGroupConnectionsInGroup("A").Select(c => c.Name));
            // Credential folders get made-up entries for K and K\L, taken from the path of cred.
            Assert.Equal(["K", "K\\L"], GroupConnectionManager.GetCredentialGroupList(ds.Engine, all).Select(c => c.GroupMain));
            Assert.Equal(["T"], GroupConnectionManager.GetSessionToolGroupList(ds.Engine, all).Select(c => c.GroupMain));
            // Marking folder A as session-tool-only adds it to the session tool list; the change
            // is made in memory only.
            all[0].GroupDetails.IsSessionToolOnly = true;
            Assert.Equal(["A", "T"], GroupConnectionManager.GetSessionToolGroupList(ds.Engine, all).Select(c => c.GroupMain));
            // The first two levels of A\S\Z are the existing folder entries; the missing Z comes
            // back as a new entry with that name, or as null when the last argument is true.
            var levels = GroupConnectionManager.SplitInGroupConnections(ds.Engine, "A\\S\\Z", false);
            Assert.Equal([all[0], all[1]], levels.Take(2));
            Assert.Equal("Z", levels[2].Name);
            Assert.Null(GroupConnectionManager.SplitInGroupConnections(ds.Engine, "A\\S\\Z", true)[2]);
            Assert.Equal(["A", "S", "cred"], GroupConnectionManager.GetAvailableGroups(all, all[2]).Select(c => c.Name));
        }

        [Fact]
        public void PathRules()
        {
            var c = new Connection { Group = "A\\B;C;AB" };
            // Only paths that start with folder A change, so AB is kept, and the result reads
            // AB;C;X\B, in sorted order.
            GroupConnectionManager.ReplaceStartGroup(c, "A", "X");
            Assert.Equal("AB;C;X\\B", c.Group);
            // An empty old prefix puts R in front of every path.
            GroupConnectionManager.ReplaceStartGroup(c, "", "R");
            Assert.Equal("R\\AB;R\\C;R\\X\\B", c.Group);
            // A trailing separator is dropped before the last level is cut off; a single level
            // leaves an empty string.
            Assert.Equal("A\\B", GroupConnectionManager.TrimLastGroup("A\\B\\C\\"));
            Assert.Equal("", GroupConnectionManager.TrimLastGroup("A"));
            // Trailing empty levels are dropped, and a leading separator gives an empty first
            // level unless the second argument is true.
            Assert.Equal(["A", "B"], GroupConnectionManager.SplitGroup("A\\B\\\\"));
            Assert.Equal(["", "A"], GroupConnectionManager.SplitGroup("\\A"));
            Assert.Equal(["A"], GroupConnectionManager.SplitGroup("\\A", true));
            // Connection.SplitGroup returns each cumulative path instead of the single names,
            // ignoring separators at either end.
            Assert.Equal(["A", "A\\B"], Connection.SplitGroup("\\A\\B\\"));
        }
    }
}
