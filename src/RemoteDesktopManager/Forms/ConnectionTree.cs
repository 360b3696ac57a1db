using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Client;

namespace Daldevel.RemoteDesktopManager.Forms
{
    /// <summary>
    /// The tree of one engine's entries: a root node (tag 0), the folders by their path (tag the
    /// path), the entries under their folder and the sub-connections under their parent (tag the
    /// entry). A sub-connection whose parent is missing shows under its folder.
    /// </summary>
    public class ConnectionTree : Gtk.TreeView, ITreeConnectionSource, IConnectionSource
    {
        private readonly Func<ConnectionEngine> engine;

        private readonly Gtk.TreeStore store = new Gtk.TreeStore(typeof(string), typeof(Node));

        /// <summary>
        /// A tree titled title over the engine that engine gives at each reload.
        /// </summary>
        public ConnectionTree(string title, Func<ConnectionEngine> engine)
        {
            Title = title;
            this.engine = engine;
            Model = store;
            HeadersVisible = false;
            Selection.Mode = Gtk.SelectionMode.Multiple;
            AppendColumn(title, new Gtk.CellRendererText(), "text", 0);
            Reload();
        }

        /// <summary>
        /// The title, shown on the root node.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// The entries of the engine.
        /// </summary>
        public IEnumerable<Connection> CurrentConnections => engine()?.Connections ?? Array.Empty<Connection>();

        /// <summary>
        /// The selected nodes, in the tree's order.
        /// </summary>
        public IEnumerable<ITreeListNode> CurrentSelectedNodes => Selection.GetSelectedRows().Select(path =>
        {
            store.GetIter(out var iter, path);
            return (ITreeListNode)store.GetValue(iter, 1);
        }).ToList();

        /// <summary>
        /// Builds the tree again from the engine's entries, all expanded.
        /// </summary>
        public void Reload()
        {
            store.Clear();
            var folders = new Dictionary<string, Node> { [string.Empty] = Add(null, Title, 0) };
            var entries = new Dictionary<string, List<Node>>();
            var connections = CurrentConnections.ToArray();

            foreach (var connection in connections.Where(c => string.IsNullOrEmpty(c.ParentID)))
            {
                if (connection.ConnectionType == ConnectionType.Group)
                {
                    Folder(folders, connection.Group);
                }
                else
                {
                    // An entry in several folders ("A;B") shows in each.
                    entries[connection.IDString] = (connection.Group ?? string.Empty).Split(';').Select(group => Add(Folder(folders, group), connection.Name, connection)).ToList();
                }
            }

            foreach (var connection in connections.Where(c => !string.IsNullOrEmpty(c.ParentID)))
            {
                foreach (var parent in entries.GetValueOrDefault(connection.ParentID) ?? new List<Node> { Folder(folders, connection.Group) })
                {
                    Add(parent, connection.Name, connection);
                }
            }

            ExpandAll();
        }

        private Node Add(Node parent, string text, object tag)
        {
            var node = new Node { ParentNode = parent, Tag = tag };
            node.Iter = parent == null ? store.AppendValues(text, node) : store.AppendValues(parent.Iter, text, node);
            return node;
        }

        /// <summary>
        /// The node of the folder path ('\' between the folders), made with its parents as needed.
        /// </summary>
        private Node Folder(Dictionary<string, Node> folders, string path)
        {
            path ??= string.Empty;

            if (!folders.TryGetValue(path, out var node))
            {
                var pos = path.LastIndexOf('\\');
                node = folders[path] = Add(Folder(folders, pos < 0 ? string.Empty : path.Substring(0, pos)), path.Substring(pos + 1), path);
            }

            return node;
        }

        /// <summary>
        /// A node of the tree.
        /// </summary>
        public class Node : ITreeListNode, ITagNode
        {
            /// <summary>
            /// The node above; null for the root.
            /// </summary>
            public ITreeListNode ParentNode { get; set; }

            /// <summary>
            /// 0 for the root, a folder's path, or an entry.
            /// </summary>
            public object Tag { get; set; }

            internal Gtk.TreeIter Iter;
        }
    }
}
