using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager;
using System;
using System.Diagnostics;
using Daldevel.Net;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// File explorer session add-on. It offers no external process, editor or embedded frame here;
    /// each factory returns null, which its summary defines as "not supported".
    /// </summary>
    public class WindowsExplorerAddOn : BaseSessionAddOn
    {
        public override string AddOnDescription => "File Explorer AddOn";

        public override Guid AddOnID => new Guid("{2B657353-30DC-411a-891D-8874E457F35F}");

        public override Image LargeImage => ImageResources.SessionExplorerLarge;

        /// <summary>
        /// The display name comes from BusinessResources, so it follows the resource strings, while
        /// the description stays fixed text.
        /// </summary>
        public override string Name => BusinessResources.ConnectionType_FileExplorer;

        public override Image SmallImage => ImageResources.SessionExplorerSmall;

        /// <summary>
        /// Return the external application else null if not support
        /// </summary>
        /// <param name="parameters">the parameters</param>
        /// <returns>Process</returns>
        public override Process ConnectExternal(string parameters)
        {
            // Null means no external application is started for this add-on.
            return null;
        }

        /// <summary>
        /// Create the editor if the addons has support for it
        /// </summary>
        /// <returns>IEditorUserControl</returns>
        public override ISessionEditorUserControl CreateEditor()
        {
            return null;
        }

        /// <summary>
        /// Create the UserControl if the AddOn have support for Embedded Frame
        /// </summary>
        /// <param name="parameters">the parameters</param>
        /// <returns>IEmbeddedSessionUserControl</returns>
        public override IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
        {
            // Null means the session cannot be shown in an embedded frame.
            return null;
        }
    }
}
