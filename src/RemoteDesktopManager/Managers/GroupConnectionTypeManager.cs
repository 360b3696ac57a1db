using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class GroupConnectionTypeManager
    {
        /// <summary>
        /// Makes the entries' folders relative to the folder holding the selection: the folder
        /// path that the whole selection lies in (a folder entry counting from its parent) is cut
        /// from the front of each entry's Group.
        /// </summary>
        public static void TrimGroupsFromSelection(Connection[] connections, Connection[] selection)
        {
            string Parent(string path) => path.Contains('\\') ? path.Substring(0, path.LastIndexOf('\\')) : string.Empty;
            bool IsIn(string path, string folder) => folder.Length == 0 || path == folder || path.StartsWith(folder + "\\", StringComparison.Ordinal);

            var bases = selection.Select(c => c.ConnectionType == ConnectionType.Group ? Parent(c.Group ?? string.Empty) : c.Group ?? string.Empty).ToArray();
            var common = bases.FirstOrDefault() ?? string.Empty;
            while (!bases.All(b => IsIn(b, common)))
            {
                common = Parent(common);
            }

            foreach (var connection in connections.Where(c => common.Length > 0 && c.Group != null && IsIn(c.Group, common)))
            {
                connection.Group = connection.Group.Substring(Math.Min(common.Length + 1, connection.Group.Length));
            }
        }
    }
}
