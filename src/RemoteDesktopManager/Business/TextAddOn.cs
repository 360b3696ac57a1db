/*
 * Describes the Text session add-on and offers a static test that decides whether a connection
 * belongs to it. A connection is recognised by its type being Text and its subtype matching this
 * add-on's identifier. The add-on declares embedded support but throws when asked for an editor.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.AddOn;
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class TextAddOn : BaseSessionAddOn
    {
        public const string ADDON_ID = "{A848EF08-3433-439e-BEE3-D63FE6D69456}";

        public override string AddOnDescription => "Text AddOn";

        public override Guid AddOnID => new Guid(ADDON_ID);

        public override ConnectionCategory ConnectionCategory => ConnectionCategory.Other;

        public override string Name => "Text";

        public override bool SupportEmbedded => true;

        /// <summary>
        /// Returns false for a null connection, a type other than Text, or an empty subtype, before
        /// any comparison is made.
        /// </summary>
        public static bool IsAddOn(Connection connection)
        {
            if (connection == null || connection.ConnectionType != ConnectionType.Text || string.IsNullOrEmpty(connection.ConnectionSubType))
            {
                return false;
            }

            // Both sides are upper-cased, so case does not matter. Guid.ToString() yields the
            // hyphenated form without braces, so a subtype stored as "{...}" with braces does not
            // match.
            return connection.ConnectionSubType.ToUpper() == new Guid(ADDON_ID).ToString().ToUpper();
        }

        /// <summary>
        /// Create the editor if the addons has support for it
        /// </summary>
        /// <returns>IEditorUserControl</returns>
        public override ISessionEditorUserControl CreateEditor()
        {
            // Any caller that asks this add-on for an editor gets PlatformNotSupportedException
            // rather than null, unlike add-ons that return null.
            throw new PlatformNotSupportedException();
        }
    }
}
