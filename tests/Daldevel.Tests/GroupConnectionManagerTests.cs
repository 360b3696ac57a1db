using System.Diagnostics;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests
{
    public class GroupConnectionManagerTests
    {
        /// <summary>
        /// Writes a data file by hand, one entry a line "Type|Name|Group[|index of the parent]", and opens it
        /// as the program's data source.
        /// </summary>
        private static BaseConnectionDataSource Open(params string[] entries)
        {
            GtkFixture.Start();
            var ids = entries.Select(_ => Guid.NewGuid().ToString()).ToArray();
            var xml = string.Concat(entries.Select(e => e.Split('|')).Select((f, i) =>
                $"<Connection><ID>{ids[i]}</ID><ConnectionType>{f[0]}</ConnectionType><Name>{f[1]}</Name><Group>{f[2]}</Group>"
                + (f.Length > 3 ? $"<ParentID>{ids[int.Parse(f[3])]}</ParentID>" : "") + "</Connection>"));
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "data.rdm");
            File.WriteAllText(file, $"<RDMExport><Version>2</Version><Connections>{xml}</Connections></RDMExport>");
            return ConnectionManager.DataSource = new BaseConnectionDataSource(file);
        }

        /// <summary>
        /// The entries of the saved file, by name.
        /// </summary>
        private static ILookup<string, Connection> Saved(BaseConnectionDataSource ds)
        {
            return new BaseConnectionDataSource(ds.FileName).Engine.Connections.ToLookup(c => c.Name);
        }

        /// <summary>
        /// Answers the dialog of that title with the key, as a person would.
        /// </summary>
        private static Task Answer(string title, string key)
        {
            return Task.Run(() => Process.Start("timeout", $"10 xdotool search --sync --onlyvisible --name ^{title}$ windowfocus --sync key {key}").WaitForExit());
        }

        [Fact]
        public void MoveAndCopyFolder()
        {
            var ds = Open("Group|A|A", "RDPConfigured|e1|A", "Group|S|A\\S", "SSHShell|e2|A\\S", "Group|B|B");
            GroupConnectionManager.MoveConnections(ds, null, "B", [], ["A"]);
            var saved = Saved(ds);
            Assert.Equal(["B\\A", "B\\A\\S", "B\\A", "B\\A\\S", "B"], new[] { "A", "S", "e1", "e2", "B" }.Select(n => saved[n].Single().Group));

            GroupConnectionManager.MoveConnections(ds, null, "", [], ["B\\A"], copy: true);
            saved = Saved(ds);
            Assert.Equal(["A", "B\\A"], saved["A"].Select(c => c.Group).Order());
            Assert.Equal("A", saved["Copy of e1"].Single().Group);
            Assert.Equal("A\\S", saved["Copy of e2"].Single().Group);
            Assert.NotEqual(saved["e1"].Single().ID, saved["Copy of e1"].Single().ID);
            Assert.Equal("B\\A\\S", saved["e2"].Single().Group);
        }

        [Fact]
        public void FolderIntoItsChildIsRefusedOthersMove()
        {
            var ds = Open("Group|A|A", "Group|S|A\\S", "Group|C|C", "Web|w|C");
            var answered = Answer("Warning", "alt+o");
            GroupConnectionManager.MoveConnections(ds, null, "A\\S", [], ["A", "C"]);
            answered.Wait();
            var saved = Saved(ds);
            Assert.Equal("A", saved["A"].Single().Group);
            Assert.Equal("A\\S\\C", saved["C"].Single().Group);
            Assert.Equal("A\\S\\C", saved["w"].Single().Group);
        }

        [Fact]
        public void FolderOfTheSameNameWarnsThenMerges()
        {
            var ds = Open("Group|A|A", "Web|e1|A", "Group|B|B", "Group|A|B\\A", "Web|e2|B\\A");
            var answered = Answer("Warning", "alt+y");
            GroupConnectionManager.MoveConnections(ds, null, "B", [], ["A"]);
            answered.Wait();
            var saved = Saved(ds);
            Assert.Equal("B\\A", saved["A"].Single().Group);
            Assert.Equal(["B\\A", "B\\A"], new[] { "e1", "e2" }.Select(n => saved[n].Single().Group));
        }

        [Fact]
        public void GroupListMakesVirtualFoldersAndSortsFoldersFirst()
        {
            var ds = Open("Web|w|X\\Y", "Group|B|B", "Group|A10|A10", "Group|A2|A2", "RDPConfigured|r|B");
            OptionManager.Options.UseDefaultSort = false;
            var list = GroupConnectionManager.GetConnectionGroupList(ds.Engine, ds.Engine.Connections);
            OptionManager.Options.UseDefaultSort = true;
            Assert.Equal(["A2", "A10", "B", "X", "X\\Y"], list.Select(c => c.GroupMain));
            Assert.Null(ds.Engine.FindConnection(list[4].ID));
            Assert.Equal("Y", list[4].Name);
        }

        [Fact]
        public void PathRules()
        {
            var c = new Connection { Group = "A\\B;C;AB" };
            GroupConnectionManager.ReplaceStartGroup(c, "A", "X");
            Assert.Equal("AB;C;X\\B", c.Group);
            GroupConnectionManager.ReplaceStartGroup(c, "", "R");
            Assert.Equal("R\\AB;R\\C;R\\X\\B", c.Group);
            Assert.Equal("A\\B", GroupConnectionManager.TrimLastGroup("A\\B\\C\\"));
            Assert.Equal("", GroupConnectionManager.TrimLastGroup("A"));
            Assert.Equal(["A", "B"], GroupConnectionManager.SplitGroup("A\\B\\\\"));
            Assert.Equal(["", "A"], GroupConnectionManager.SplitGroup("\\A"));
            Assert.Equal(["A"], GroupConnectionManager.SplitGroup("\\A", true));
            Assert.Equal(["A", "A\\B"], Connection.SplitGroup("\\A\\B\\"));
        }
    }
}
