/*
 * Works with folder paths, where levels are joined by backslashes and a connection's Group can
 * list several paths separated by semicolons, with GroupMain as the main one. Static helpers
 * split, join, trim and rewrite these paths. The list builders scan connections, hand each new
 * path to the engine's SplitGroup along with shared hashtables and an output list, and then order
 * that list with SortGroup. MoveConnections gathers the selected folders and asks the user to
 * confirm name clashes or parent-into-child moves. It then walks the folders recursively, cloning
 * entries with rewritten paths into a list that is saved in reverse order. The only shared state
 * is the pair of static caches behind SplitGroup.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class GroupConnectionManager
    {
        /// <summary>
        /// Caches for SplitGroup, one per split option, keyed by the path with trailing backslashes
        /// removed. This class only ever adds to them, so each distinct path stays cached and later
        /// calls hand back the very same array instance, which callers must not modify.
        /// </summary>
        private static readonly Dictionary<string, string[]> splittedGroupCache = new Dictionary<string, string[]>();
        private static readonly Dictionary<string, string[]> splittedGroupWithoutEmptyEntriesCache = new Dictionary<string, string[]>();

        /// <summary>
        /// Concatenate two groups together, checking for nulls
        /// </summary>
        /// <param name="g1">First group</param>
        /// <param name="g2">Second group</param>
        /// <returns>Concatenated groups</returns>
        public static string ConcatGroups(string g1, string g2)
        {
            // Empty counts like null, so ("", "B") gives "B", ("A", null) gives "A" and ("A", "B")
            // gives "A\B". When both are empty the second argument is returned as it is.
            if (string.IsNullOrEmpty(g1))
            {
                return g2;
            }
            if (string.IsNullOrEmpty(g2))
            {
                return g1;
            }
            return g1 + "\\" + g2;
        }

        /// <summary>
        /// Gets the available groups
        /// </summary>
        /// <param name="allConnections">List of all connections</param>
        /// <param name="includeConnection">include this connection in the list</param>
        /// <returns>List of groups</returns>
        public static Connection[] GetAvailableGroups(Connection[] allConnections, Connection includeConnection)
        {
            // Returns an empty array when there is nothing to scan or no connection to fold in.
            if (allConnections.IsNullOrEmpty() || includeConnection == null)
            {
                return [];
            }
            // Keeps only folder entries for which SecurityManager.CanAdd reports true, waiting on
            // each check's Result in turn.
            Connection[] connections = allConnections.Where(c => c.ConnectionType == ConnectionType.Group && SecurityManager.CanAdd(c).Result).ToArray();
            // True when no kept folder has the same GroupMain as includeConnection, compared
            // ignoring case. An empty filtered list also yields true, so includeConnection is then
            // returned alone.
            bool includeInList = connections.All(g => string.Compare(g.GroupMain, includeConnection.GroupMain, StringComparison.OrdinalIgnoreCase) != 0);
            if (includeInList)
            {
                //add this group.
                connections = connections.Union([includeConnection]).ToArray();
            }
            return connections;
        }

        /// <summary>
        /// Gets the available groups
        /// </summary>
        /// <param name="allConnections">List of all connections</param>
        /// <returns>List of groups</returns>
        public static Connection[] GetAvailableGroups(Connection[] allConnections)
        {
            // Same filter as the two-argument overload, without folding in an extra connection.
            if (allConnections.IsNullOrEmpty())
            {
                return [];
            }
            return allConnections.Where(c => c.ConnectionType == ConnectionType.Group && SecurityManager.CanAdd(c).Result).ToArray();
        }

        /// <summary>
        /// List Group into a flat tree
        /// </summary>
        public static List<Connection> GetConnectionGroupList(ConnectionEngine engine, Connection[] connections, bool showCredentialGroupOnly = false, bool loadCredentialsInSessions = true)
        {
            // Create a temp list before sorting
            List<Connection> l = new List<Connection>();
            // With no engine or no connections the empty list is returned.
            if (engine is null)
            {
                return l;
            }

            if (connections.IsNullOrEmpty())
            {
                return l;
            }

            // Use a temp hashtable
            Hashtable tlb = new Hashtable();

            // add groups first
            foreach (Connection conn in connections)
            {
                // Null entries and entries without a main path never contribute to the folder
                // list.
                if (string.IsNullOrEmpty(conn?.GroupMain))
                {
                    continue;
                }

                string group = TrimSlash(conn.GroupMain);

                // Only folder entries whose trimmed path is not yet in tlb are taken, so a second
                // entry for the same path, with or without one trailing backslash, is skipped.
                if (!(conn.ConnectionType == ConnectionType.Group && !tlb.ContainsKey(group)))
                {
                    continue;
                }

                l.Add(conn);
                // tlb maps the trimmed path to the raw GroupMain and is passed on to SplitGroup in
                // the second pass, so stored folders are already known when paths are expanded.
                tlb.Add(group, conn.GroupMain);
            }

            // tlb2 is only written by the engine's SplitGroup here; a main path already present in
            // it is not expanded again.
            var tlb2 = new Hashtable();

            foreach (Connection conn in connections)
            {
                if (string.IsNullOrEmpty(conn?.GroupMain) || tlb2.ContainsKey(conn.GroupMain))
                {
                    continue;
                }

                // Because && binds tighter than ||, the two flags only gate credential entries,
                // while session, folder and data entry types always pass this check.
                if (!(
                      conn.IsSessionType(true)
                      || conn.IsGroupType(true)
                      || conn.IsDataEntryType(true)
                      || (showCredentialGroupOnly || loadCredentialsInSessions) && conn.IsCredentialType(true)
                  ))
                {
                    continue;
                }

                // Global entries are expanded by the global engine and all others by the engine
                // passed in, but both write into the same tables and list.
                if (conn.IsGlobal)
                {
                    EngineCurrencyManager.GlobalEngine.SplitGroup(conn.GroupMain, tlb2, tlb, l);
                }
                else
                {
                    engine.SplitGroup(conn.GroupMain, tlb2, tlb, l);
                }
            }
            // Folders end up ahead of other entries and nested by path; see SortGroup.
            DoSortGroup(l);
            return l;
        }

        /// <summary>
        /// Get the connection list in a group
        /// </summary>
        /// <param name="currentGroup">The current group name</param>
        /// <param name="excludeGroup">Exclude group in the search</param>
        /// <returns>Empty array if not found otherwise an array</returns>
        public static Connection[] GetConnectionsInGroup(string currentGroup, bool excludeGroup, string filter = "", bool isPrivateVault = false)
        {
            // Private vault lookups go to the private engine and all others to the current UI
            // engine. The search itself, including filter and excludeGroup, is done by
            // FindConnectionsInGroup.
            return (isPrivateVault ? PrivateConnectionManager.Engine : EngineCurrencyManager.CurrentUIEngine).FindConnectionsInGroup(currentGroup, excludeGroup, filter);
        }

        /// <summary>
        /// Builds a sorted folder list from credential entries in the same way as the second pass
        /// of GetConnectionGroupList, but without a first pass for stored folder entries.
        /// </summary>
        public static List<Connection> GetCredentialGroupList(ConnectionEngine engine, Connection[] connections)
        {
            // temp list before sorting
            List<Connection> l = new List<Connection>();

            // temp hashtabe
            Hashtable tlb = new Hashtable();

            // temp hashtabe
            Hashtable tlb2 = new Hashtable();

            foreach (Connection conn in connections)
            {
                // Reads as (non-empty GroupMain and CredentialManager type) or a folder marked
                // credential-only, since && binds before ||. The credential-only case does not
                // require a non-empty GroupMain, which is why the null check follows.
                if (!string.IsNullOrEmpty(conn.GroupMain) && conn.ConnectionType == ConnectionType.CredentialManager || conn.GroupDetails.IsCredendialOnly)
                {
                    if (conn.GroupMain != null && !tlb2.ContainsKey(conn.GroupMain))
                    {
                        // tlb2 is the table checked above and goes first, as in
                        // GetConnectionGroupList.
                        engine.SplitGroup(conn.GroupMain, tlb2, tlb, l);
                    }
                }
            }

            DoSortGroup(l);
            return l;
        }

        /// <summary>
        /// Returns only the folder entries of the current UI engine that sit exactly one level
        /// below currentGroup.
        /// </summary>
        public static Connection[] GetGroupConnectionsInGroup(string currentGroup)
        {
            List<Connection> connections = new List<Connection>();
            string group = StringUtils.EnsureTraillingSlash(currentGroup); // \region

            int slashCount = group.Count(g => g == '\\'); // region has 1

            foreach (Connection item in EngineCurrencyManager.CurrentUIEngine.Connections)
            {
                // Ordinal prefix match on the slash-terminated path, so "Region2" does not match
                // "Region\".
                if (!string.IsNullOrEmpty(item.GroupMain) && item.ConnectionType == ConnectionType.Group && item.GroupMain.StartsWith(group, StringComparison.Ordinal))
                {
                    var itemSlashCount = item.GroupMain.Count(g => g == '\\');
                    // Example: for the group string "Region\" the count is 1. "Region\Site" also
                    // has 1 and is kept, while "Region\Site\Rack" has 2 and is left out.
                    if(itemSlashCount - slashCount == 0)
                        connections.Add(item);
                    
                }
            }

            return connections.ToArray();
        }

        /// <summary>
        /// Collects folders holding session tools. An entry counts when it has a main path and is a
        /// SessionTool, or when its folder details mark it session-tool-only, whatever its type.
        /// </summary>
        public static List<Connection> GetSessionToolGroupList(ConnectionEngine engine, Connection[] connections)
        {
            List<Connection> l = new List<Connection>();
            Hashtable htIndexer = new Hashtable();
            Hashtable tlb = new Hashtable();

            foreach (Connection conn in connections)
            {
                if (string.IsNullOrEmpty(conn.GroupMain) || conn.ConnectionType != ConnectionType.SessionTool)
                {
                    if (!conn.GroupDetails.IsSessionToolOnly)
                        continue;
                }
                // Here tlb is the table checked for already expanded paths and is passed first,
                // with htIndexer second, matching the order used by the other list builders.
                if (conn.GroupMain != null && !tlb.ContainsKey(conn.GroupMain))
                {
                    engine.SplitGroup(conn.GroupMain, tlb, htIndexer, l);
                }
            }

            DoSortGroup(l);
            return l;
        }

        /// <summary>
        /// Move an array of connections in group
        /// </summary>
        public static void MoveConnections(BaseConnectionDataSource datasource, IConnectionSource source, string newGroup, Connection[] connections, string[] groups, bool copy = false, Connection parent = null)
        {
            // Marks folder entries built on the fly for paths with no stored folder entry, and a
            // moved folder merged into the one already at the destination. An entry carrying this
            // tag is never added to the save list, and a folder whose source carries it is never
            // deleted.
            var virtualFolderTag = "{68F45605-9DE7-473B-80DE-EB263D0AC299}";

            // Works in three phases: pick the folders to move, confirm with the user, then rebuild
            // and save. MakeConnection only runs after both prompts have been answered.
            List<string> unmovableFolders = new List<string>();  // cannot move a folder into a child folder, because then we'd lose it's data (recursion on its own data) 

            // Last segments of the folders being moved, used only for the clash check against
            // folders already in newGroup.
            List<string> groupsToMoveNames = new ();
            List<Connection> groupsToMove = new List<Connection>();

            // A null datasource falls back to the current UI engine for all lookups below.
            var engine = datasource?.Engine ?? EngineCurrencyManager.CurrentUIEngine;

            //Search for groups in the connections array
            foreach (string group in groups)
            {
                if(group == newGroup)
                    continue;   //anti recursion, do not move into it's own group
                // Appending a backslash to both sides keeps "AB" from counting as inside "A".
                // Example: once "A" is queued, "A\B" is skipped because its entries move with "A".
                // At this point groupsToMove holds only folder entries.
                if(groupsToMove.Any(x => (group + "\\").StartsWith(x.Group + "\\")))
                    continue;  //group is a subgroup of an existing group moved

                // True when destination lies strictly below movedFolder, that is, it has more
                // segments and starts with all of movedFolder's segments. Example: moving "A\B"
                // into "A\B\C" gives true, while moving it into "A" or into "A\BC" gives false.
                bool DetectUnmovable(string destination, string movedFolder)
                {
                    var destSpl = destination.Split('\\');
                    var folderSpl = movedFolder.Split('\\');

                    if (destSpl.Length <= folderSpl.Length)
                    {
                        return false;
                    }

                    for (int i = 0; i < folderSpl.Length; i++)
                    {
                        if (destSpl[i] != folderSpl[i])
                        {
                            return false;
                        }
                    }

                    return true;
                }


                if (DetectUnmovable(newGroup, group))
                {
                    // Such folders are only reported: they are left out of groupsToMove, and the
                    // rest of the move goes ahead if the user confirms.
                    unmovableFolders.Add(group);
                    continue;
                }

                //Does a matching group already exist in the row's datasource?
                Connection groupConnection = engine.FindConnectionGroup(group, true);

                //Create a simulated group if none exists
                if (groupConnection is null)
                {
                    // No stored entry exists for this path, so one is built in memory and named
                    // after the last segment ("A\B" gives "B"). The tag keeps it from being saved.
                    groupConnection = ConnectionManager.CreateGroupConnection(group);
                    groupConnection.Name = SplitGroup(group).Last();
                    groupConnection.Tag = virtualFolderTag;
                }

                //Add to groups to be moved
                groupsToMove.Add(groupConnection);
                groupsToMoveNames.Add(groupConnection.Name);
            }

            // A clash is a folder directly in newGroup whose name matches a folder being moved.
            // The user can cancel before anything is changed.
            var folderCollide = engine.FindConnectionsInGroup(newGroup, false).Where(x => x.ConnectionType == ConnectionType.Group && x.ParentGroupName == newGroup).Where(x => groupsToMoveNames.Contains(x.Name)).Any();
            if (folderCollide)
            {
                // Any answer other than Yes ends the move with nothing changed.
                if (UIService.ShowYesNoWarningMessage(MsgResources.AFolderOfTheSameNameAlreadyExistsAreYouSureYouWantToContinue) != DialogResult.Yes)
                    return;
            }

            //Complete list with existing connections added
            foreach (Connection conn in connections)
            {
                // Entries whose Group exactly equals a moved folder path are reached through that
                // folder's recursion instead. When a parent is given, every entry is queued
                // directly. A multi-path Group such as "A;B" never equals a single path, so such
                // entries are queued here too.
                if(!groups.Contains(conn.Group) || parent != null)
                    groupsToMove.Add(conn);
            }


            if (unmovableFolders.Any())
            {
                // Only Cancel stops the move; OK continues without the unmovable folders.
                if (UIService.ShowOKCancelWarningMessage(MsgResources.YouCannotMoveAParentFolderToItsChildFolder) == DialogResult.Cancel)
                    return;
            }


            //Move groups data
            List<Connection> connectionsToSave = new List<Connection>();
            //Pass 1: naive approach. We move all the connections

            MakeConnection(newGroup, groupsToMove.ToArray());

            connectionsToSave.Reverse(); //for some reasons we start the sub session before the parent
            // MakeConnection appends children before their folder and sub connections before their
            // parent, so after the reversal each folder or parent is saved ahead of what it
            // contains.
            connectionsToSave.ForEach(x =>
            {
                // Copies made while offline are marked with the drag-and-drop offline action.
                if (copy && OfflineManager.IsOffline)
                {
                    x.OfflineAction = OfflineAction.Drag_And_Drop_Nothing_Offline;
                }

                // Passwords are resolved on each clone before it is saved to the given datasource.
                ConnectionManager.DataSource.ResolvePasswords(x);
                ConnectionManager.SaveConnection(datasource, x, null, true, true);                
            });

            // Returns null when conn should not be saved on its own, because it is a sub
            // connection whose parent is in the moved set. With a parent given, conn is attached
            // to it and takes its Group. Otherwise a sub connection is detached through
            // ActionManager.UnParentConnection, keeping conn if that yields nothing.
            Connection UnparentSubconn_ifnecessary(Connection conn)
            {
                if(conn == null)
                    return null;

                var searchedConn = conn;

                if (conn.IsSubConnection && connections.Any(i => i.IDString == searchedConn.ParentID))
                {
                    //if the session is a subsession of a moved ressource and is doesn't need to be split
                    return null;
                }

                if (parent != null)
                {
                    conn.ParentID = parent.IDString;
                    conn.Group = parent.Group;
                    return conn;
                }
                else if(conn.IsSubConnection)
                {
                    conn = ActionManager.UnParentConnection(EngineCurrencyManager.FromConnection(conn), conn).FirstOrDefault() ?? conn;
                }
                return conn;
            }

            // Recursive worker that fills connectionsToSave; group is the destination path.
            // oldGroup is set only on recursive calls and is the path the entries are leaving;
            // otherwise the old paths come from the tree selection.
            void MakeConnection(string group, Connection[] entries, string oldGroup = null)
            {
                // Non-sub connections come before sub connections, each ordered by main path.
                entries = entries.OrderBy(c => c.IsSubConnection).ThenBy(c => c.GroupMain).ToArray();

                foreach (Connection c in entries ?? [])
                {
                    if (c == null)
                    {
                        continue;
                    }

                    Connection connection;

                    if (c.ConnectionType == ConnectionType.Group)
                    {
                        // New path of the folder: group "D" and name "B" give "D\B". With an empty
                        // group the leading backslash is trimmed and the result is "B".
                        string g2 = (group + "\\" + c.Name).Trim('\\');

                        //Clone only one time, we'll keep the clone
                        connection = c.Clone(!copy);

                        // Direct children of the folder being moved: subfolders whose parent path
                        // is the folder's path, and other entries whose main path is exactly that
                        // path, excluding the folder entry itself by reference.
                        Connection[] subConn = engine.FindConnectionsInGroup(c.Group, false, string.Empty);
                        subConn = subConn.Where(x => (x.ConnectionType == ConnectionType.Group && x.ParentGroupName == c.Group)
                                                   || (x.ConnectionType != ConnectionType.Group && x.GroupMain == c.Group && (object)x != c)).ToArray();

                        // The old main path is kept so the recursive call can replace it in each
                        // child's Group list.
                        string oldGroupMain = connection.GroupMain;
                        connection.Group = g2;
                        connection.ResetGroupMain(g2);

                        // Children are moved under the folder's new main path, so nested folders
                        // are rebuilt level by level.
                        MakeConnection(connection.GroupMain, subConn, oldGroupMain);

                        //We dont want to delete a destimation folder;
                        if (engine.FindConnectionsInGroup(group, false).Any(x => x.ConnectionType == ConnectionType.Group && x.Group == g2 && x.ID != c.ID) && c.Tag as string != virtualFolderTag)
                        {
                            // Another stored folder already has path g2 in the destination, and
                            // this entry is not one built in memory. The clone is therefore
                            // deleted and tagged so it is not saved, while its children have
                            // already been moved into g2 above.
                            ConnectionManager.DeleteConnection(datasource, connection);
                            connection.Tag = virtualFolderTag;
                        }
                    }
                    else
                    {

                        // Get other group
                        Connection c2 = engine.FindConnection(c.ID);

                        // Get subconnections On 
                        Connection[] subConn = engine.FindSubConnections(c2);

                        // Clone only one time, we'll keep the clone
                        connection = c2?.Clone(!copy);

                        // An entry the engine no longer finds is skipped.
                        if(connection == null)
                            continue;

                        // Only an entry without sub connections of its own goes through
                        // UnparentSubconn_ifnecessary. One that has them keeps its links and
                        // carries them along below.
                        if (subConn.IsNullOrEmpty())
                            connection = UnparentSubconn_ifnecessary(connection);

                        if (connection == null)
                            continue;

                        // Find the good connection
                        bool resetGroupMain = false;
                        // The old paths to replace are, on recursion, the folder's previous path,
                        // and otherwise the folders the entry was selected under in the tree. A
                        // null result from GetSelectedOldGroups leaves every path unchanged.
                        string[] oldGroups = oldGroup == null ? GetSelectedOldGroups(c, group) : oldGroup.ToSingleArray();
                        string[] gl = connection.Group.Split(';');

                        // Only the first matching path is replaced. Example: Group "A;X", old path
                        // "A" and destination "D" give "D;X", and GroupMain "A" is reset to "D".
                        for (int i = 0; i < gl.Length; i++)
                        {
                            if (oldGroups != null && oldGroups.Contains(gl[i]))
                            {
                                if (connection.GroupMain == gl[i])
                                {
                                    resetGroupMain = true;
                                    connection.ResetGroupMain(group);
                                }
                                gl[i] = group;
                                break;
                            }
                        }


                        // Copies get a name from FormatCopyName for the destination; moves keep
                        // the original name.
                        connection.Name = copy ? ConnectionManager.FormatCopyName(c.Name, c.ConnectionType, group, engine) : c.Name;

                        // Distinct drops a duplicate created by the replacement, so "A;D" moved
                        // from "A" into "D" becomes "D".
                        connection.Group = string.Join(";", gl.Distinct());

                        // Sub connections are cloned with the parent's new Group, linked to the
                        // parent clone's IDString, and queued before the parent.
                        subConn.OrEmpty().ForEach(s =>
                        {
                            Connection subConnection = s.Clone(!copy, false);
                            subConnection.Group = connection.Group;
                            subConnection.ParentID = connection.IDString;
                            if (resetGroupMain)
                                subConnection.ResetGroupMain(group);
                            connectionsToSave.Add(subConnection);
                        });
                    }
                    // Entries built in memory, or merged into an existing destination folder, are
                    // never saved.
                    if (connection.Tag as string != virtualFolderTag)
                        connectionsToSave.Add(connection);
                }
            }
        }

        /// <summary>
        /// Split a group
        /// </summary>
        public static string[] SplitGroup(string folder, bool removeEmptyEntries = false)
        {
            // is empty
            if (string.IsNullOrEmpty(folder))
            {
                // An empty path gives one empty segment, or no segments when empty entries are
                // removed; these results are not cached.
                if (!removeEmptyEntries)
                {
                    return new string[] { string.Empty };
                }
                return Array.Empty<string>();
            }

            // Only trailing backslashes are removed, so "A\B\" and "A\B" share a cache entry. A
            // leading backslash stays: "\A" splits to ["", "A"], or to ["A"] with empty entries
            // removed.
            folder = folder.TrimEnd('\\');

            string[] splittedGroup;
            if (removeEmptyEntries)
            {
                // A cached array is returned as is, so every caller for that path gets the same
                // instance.
                if (splittedGroupWithoutEmptyEntriesCache.TryGetValue(folder, out splittedGroup))
                {
                    return splittedGroup;
                }

                splittedGroup = folder.Split('\\', StringSplitOptions.RemoveEmptyEntries);
                splittedGroupWithoutEmptyEntriesCache.Add(folder, splittedGroup);
            }
            else
            {
                if (splittedGroupCache.TryGetValue(folder, out splittedGroup))
                {
                    return splittedGroup;
                }

                splittedGroup = folder.Split('\\', StringSplitOptions.None);
                splittedGroupCache.Add(folder, splittedGroup);
            }

            return splittedGroup;
        }
        /// <summary>
        /// Returns one element per entry from Connection.SplitGroup, each looked up in the engine.
        /// With isFolder set, the last entry is dropped first.
        /// </summary>
        public static Connection[] SplitInGroupConnections(ConnectionEngine engine, string groupName, bool allowNull, bool isFolder = false)
        {
            if (engine is null)
            {
                return [];
            }

            string[] groups = Connection.SplitGroup(groupName);

            if (isFolder && groups.Length > 0)
            {
                Array.Resize(ref groups, groups.Length - 1); // Remove last group
            }

            List<Connection> connections = new List<Connection>();

            foreach (string group in groups)
            {
                Connection connection = engine.FindConnectionGroup(group, true);

                // When allowNull is set, missing folders stay null in the result; otherwise a
                // virtual folder entry is created for them.
                if (connection == null && !allowNull)
                {
                    connection = ConnectionManager.CreateVirtualGroupConnection(group);
                }

                connections.Add(connection);
            }

            return connections.ToArray();
        }

        /// <summary>
        /// Same as the engine overload, but searches the given list and always fills a missing
        /// folder with a virtual entry, so no element is null.
        /// </summary>
        public static Connection[] SplitInGroupConnections(List<Connection> connections, string groupName, bool isFolder)
        {
            if (connections is null)
            {
                return [];
            }

            string[] groups = Connection.SplitGroup(groupName);

            if (isFolder && groups.Length > 0)
            {
                Array.Resize(ref groups, groups.Length - 1); // Remove last group
            }

            List<Connection> conns = new List<Connection>();

            foreach (string group in groups)
            {
                // Picks the first folder entry in list order whose Groups contains the element.
                Connection connection = connections.FirstOrDefault(c => c.ConnectionType == ConnectionType.Group && c.Groups.Contains(group));

                if (connection == null)
                {
                    connection = ConnectionManager.CreateVirtualGroupConnection(group);
                }

                conns.Add(connection);
            }

            return conns.ToArray();
        }

        /// <summary>
        /// Transfrom a group list into a string
        /// </summary>
        /// <param name="groups">The list of groups</param>
        /// <returns>A semi colon separated string</returns>
        public static string ToGroup(IEnumerable<string> groups)
        {
            // Returns null for null or empty input. Otherwise the paths are sorted with the
            // default string comparer and joined with semicolons, so ["b", "a"] gives "a;b";
            // duplicates are kept.
            string[] gps = groups?.ToArray();
            if (gps.IsNullOrEmpty())
            {
                return null;
            }

            if (gps == null)
            {
                return null;
            }
            return gps.OrderBy(t => t).Aggregate((p, n) => p + ";" + n);
        }

        /// <summary>
        /// Rewrites each semicolon-separated path of the connection. With oldGroup "A" and newGroup
        /// "Z", "A" becomes "Z" and "A\B" becomes "Z\B", while "AB" and "X" are kept. With an empty
        /// oldGroup every path is prefixed, so "X" becomes "Z\X".
        /// </summary>
        public static void ReplaceStartGroup(Connection connection, string oldGroup, string newGroup)
        {
            if (connection is null)
                return;

            string[] gps = connection.Group.Split(';');
            List<string> replaceGps = [];

            foreach (string str in gps)
            {
                //Group specifie should be replaced
                if (str == oldGroup)
                    replaceGps.Add(newGroup);

                //No group have been selected and need to be reaplced by the new group
                else if (string.IsNullOrEmpty(oldGroup))
                {
                    replaceGps.Add(ConcatGroups(newGroup, str));
                }

                //A group is a subgroup is oldGroup and needs to be updated
                else if ((str + "\\").StartsWith(oldGroup + "\\", StringComparison.Ordinal))
                {
                    // Skips oldGroup and the backslash after it. With an empty newGroup,
                    // ConcatGroups leaves just the remainder, so "A\B" becomes "B".
                    replaceGps.Add(ConcatGroups(newGroup, str.Substring(oldGroup.Length + 1)));
                }
                else
                {
                    replaceGps.Add(str);
                }
            }

            // ToGroup re-sorts the paths, so their order may differ from before.
            connection.Group = ToGroup(replaceGps);
        }

        /// <summary>
        /// Drops the last segment: "A\B\" gives "A" and "A" gives an empty string, while null or
        /// empty input is returned unchanged.
        /// </summary>
        public static string TrimLastGroup(string group)
        {
            if (string.IsNullOrEmpty(group))
            {
                return group;
            }

            group = group.TrimEnd('\\');

            int pos = group.LastIndexOf('\\');

            if (pos >= 0)
            {
                return group.Substring(0, pos);
            }

            return string.Empty;
        }

        /// <summary>
        /// Finds the folders the given entry was selected under in the active tree (private, global
        /// or all connections), and returns null when no tree is available. Each string is the tag
        /// of the parent node, or of the grandparent for a sub connection. Nodes whose folder is
        /// groupName are skipped.
        /// </summary>
        internal static string[] GetSelectedOldGroups(Connection connection, string groupName)
        {
            ITreeConnectionSource treeSource;
            if (PrivateConnectionManager.IsCurrent)
            {
                treeSource = UIService.FrmMain?.PersonalConnectionSource;
            }
            else if (GlobalConnectionManager.IsCurrent)
            {
                treeSource = UIService.FrmMain?.GlobalConnectionSource;
            }
            else
            {
                treeSource = UIService.FrmMain?.CurrentAllConnectionTree;
            }

            IEnumerable<Client.ITreeListNode> selectedNodes = null;
            if (treeSource != null)
            {
                // Only entry nodes whose entry is among the source's current connections count.
                List<Guid> currentIDs = ((IConnectionSource)treeSource).CurrentConnections.Select(c => c.ID).ToList();
                selectedNodes = treeSource.CurrentSelectedNodes.Where(n => ((Client.ITagNode)n).Tag is Connection c && currentIDs.Contains(c.ID));
            }

            if (connection.IsSubConnection)
            {
                // Tags that are neither null nor a string are dropped by OfType, while a null tag
                // becomes an empty string.
                return selectedNodes?
                    .Where(n => (((Client.ITagNode)n)?.Tag as Connection)?.ID == connection?.ID
                                && ((Client.ITagNode)n?.ParentNode?.ParentNode)?.Tag?.ToString() != groupName)
                    .Select(n => GetSubConnectionGroupTag(n) ?? string.Empty)
                    .OfType<string>()
                    .ToArray();
            }

            return selectedNodes?
                .Where(n => (((Client.ITagNode)n)?.Tag as Connection)?.ID == connection?.ID
                            && ((Client.ITagNode)n?.ParentNode)?.Tag?.ToString() != groupName)
                .Select(n => GetParentGroupTag(n) ?? string.Empty)
                .OfType<string>()
                .ToArray();
        }

        /// <summary>
        /// Tag of the node's parent. An integer tag is turned into an empty string, and a missing
        /// parent yields null.
        /// </summary>
        internal static object GetParentGroupTag(Client.ITreeListNode node)
        {
            object tag = ((Client.ITagNode)node?.ParentNode)?.Tag;
            if (tag is int)
            {
                return string.Empty;
            }
            return tag;
        }

        internal static object GetSubConnectionGroupTag(Client.ITreeListNode node)
        {
            // Same as GetParentGroupTag, but reads the tag two levels up.
            object grandParentTag = ((Client.ITagNode)node?.ParentNode?.ParentNode)?.Tag;
            if (grandParentTag is int)
            {
                return string.Empty;
            }
            return grandParentTag;
        }

        #region Private

        /// <summary>
        /// Any exception thrown while sorting is discarded, and the list is returned in whatever
        /// order Sort left it.
        /// </summary>
        private static void DoSortGroup(List<Connection> groupArray)
        {
            try
            {
                groupArray.Sort(SortGroup);
            }
            catch { }
        }

        /// <summary>
        /// Order: nulls first, folders before other entries, then by parent path, then for two
        /// folders by descending SortPriority, then by main path. Paths are compared after variable
        /// replacement.
        /// </summary>
        private static int SortGroup(Connection connectionA, Connection connectionB)
        {
            if (connectionA == null && connectionB == null)
            {
                return 0;
            }

            if (connectionA == null)
            {
                return -1;
            }

            if (connectionB == null)
            {
                return 1;
            }

            if (connectionA.ConnectionType == ConnectionType.Group && connectionB.ConnectionType != ConnectionType.Group)
            {
                return -1;
            }

            if (connectionB.ConnectionType == ConnectionType.Group && connectionA.ConnectionType != ConnectionType.Group)
            {
                return 1;
            }

            string groupA = VariableManager.ReplaceVariables(connectionA.ParentGroupName, connectionA, 0, true);
            string groupB = VariableManager.ReplaceVariables(connectionB.ParentGroupName, connectionB, 0, true);

            string externalA = VariableManager.ReplaceVariables(connectionA.GroupMain, connectionA, 0, true);
            string externalB = VariableManager.ReplaceVariables(connectionB.GroupMain, connectionB, 0, true);

            // If we don't have the same parent group
            if (groupA != groupB)
            {
                // An ancestor comes first: when A's parent path is "X" and B's main path is "X", A
                // sorts after B. An empty main path on B matches any parent path, so B then sorts
                // first.
                if (groupA.StartsWith(externalB.NullToEmpty(), StringComparison.Ordinal))
                {
                    return 1;
                }

                if (groupB.StartsWith(externalA.NullToEmpty(), StringComparison.Ordinal))
                {
                    return -1;
                }

                // Parents that are not ancestors of each other are ordered by SortString on the
                // parent paths.
                return SortString(groupA, groupB);
            }

            // Only check priority for group
            if (connectionA.ConnectionType == ConnectionType.Group && connectionB.ConnectionType == ConnectionType.Group)
            {
                // Higher SortPriority comes first; equal priorities fall through to the main path
                // comparison.
                int priorityA = connectionA.SortPriority;
                int priorityB = connectionB.SortPriority;
                if (connectionA.ConnectionType != ConnectionType.Group)
                {
                    priorityA = 0;
                }

                if (connectionB.ConnectionType != ConnectionType.Group)
                {
                    priorityB = 0;
                }

                if (priorityA > priorityB)
                {
                    return -1;
                }

                if (priorityA < priorityB)
                {
                    return 1;
                }
            }

            return SortString(externalA, externalB);
        }

        /// <summary>
        /// Empty or null strings sort first. Otherwise the UseDefaultSort option chooses between a
        /// case-insensitive compare in the tree view culture and AlphaNumericComparator.
        /// </summary>
        private static int SortString(string groupA, string groupB)
        {
            if (string.IsNullOrEmpty(groupA) && string.IsNullOrEmpty(groupB))
            {
                return 0;
            }

            if (string.IsNullOrEmpty(groupA))
            {
                return -1;
            }

            if (string.IsNullOrEmpty(groupB))
            {
                return 1;
            }

            if (OptionManager.Options.UseDefaultSort)
            {
                return string.Compare(groupA.NullToEmpty(), groupB.NullToEmpty(), LocalizationManager.TreeViewCultureInfo, CompareOptions.IgnoreCase);
            }

            return AlphaNumericComparator.Compare(groupA.NullToEmpty(), groupB.NullToEmpty(), LocalizationManager.TreeViewCultureInfo);
        }

        /// <summary>
        /// Removes one trailing backslash only, unlike TrimEnd elsewhere: "A\" gives "A", but a
        /// path ending in two backslashes keeps one.
        /// </summary>
        private static string TrimSlash(string item)
        {
            if (string.IsNullOrEmpty(item))
            {
                return item;
            }

            if (item.EndsWith("\\", StringComparison.Ordinal))
            {
                return item.Substring(0, item.Length - 1);
            }

            return item;
        }

        #endregion
    }
}
