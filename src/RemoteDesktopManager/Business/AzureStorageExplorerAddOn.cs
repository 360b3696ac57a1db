/*
 * Describes a session add-on that contributes only identity and display data: a fixed description,
 * identifier, name and large and small images. It supplies no editor. Everything else comes from
 * BaseSessionAddOn.
 */
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class AzureStorageExplorerAddOn : BaseSessionAddOn
    {
        public override string AddOnDescription => "Azure Blob Storage Explorer";

        /// <summary>
        /// A new Guid is built from the same literal on every read, so the identifier stays stable
        /// across calls and runs.
        /// </summary>
        public override Guid AddOnID => new Guid("{45CF16EE-81AF-42fd-8585-BDCB69E390A8}");

        public override Image LargeImage => ImageResources.SessionAzureStorageLarge;

        public override string Name => "Azure Blob Storage Explorer";

        public override Image SmallImage => ImageResources.SessionAzureStorageSmall;
        
        /// <summary>
        /// Create the editor if the addons has support for it
        /// </summary>
        /// <returns>IEditorUserControl</returns>
        public override ISessionEditorUserControl CreateEditor()
        {
            // Returning null tells callers that this add-on has no editor of its own.
            return null;
        }
    }
}
