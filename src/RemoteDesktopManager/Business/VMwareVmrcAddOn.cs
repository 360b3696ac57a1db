using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Diagnostics;
using System.Reflection;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VMware Remote Console add-on. On this platform it offers no external process, embedded frame
    /// or editor: each of those factories returns null.
    /// </summary>
    public class VMwareVmrcAddOn : BaseSessionAddOn
    {
        public const string ADDON_ID = "0a58565b-e319-44ad-96ae-eeaf851ded46";
        public const string ADDON_NAME = "VMWare Remote Console";

        public override string AddOnDescription => "VMware Remote Console Connection AddOn";

        public override Guid AddOnID => new Guid(ADDON_ID);

        /// <summary>
        /// The version is read from the assembly containing this class, so it follows that
        /// assembly's build version rather than a fixed value.
        /// </summary>
        public override string AddOnVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public override Image LargeImage => ImageResources.SessionVMwareVmrcConsoleLarge;

        public override string Name => "VMware Remote Console";

        public override Image SmallImage => ImageResources.SessionVMwareVmrcConsoleSmall;

        /// <summary>
        /// Return the external application else null if not support
        /// </summary>
        /// <param name="parameters">the parameters</param>
        /// <returns>Process</returns>
        public override Process ConnectExternal(string parameters)
        {
            // Null signals that launching an external application is not supported.
            return null;
        }

        /// <summary>
        /// Create the UserControl if the AddOn have support for Embedded Frame
        /// </summary>
        /// <param name="parameters">the parameters</param>
        /// <returns>IEmbeddedSessionUserControl</returns>
        public override IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
        {
            // Null signals that no embedded frame is available.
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
    }
}
