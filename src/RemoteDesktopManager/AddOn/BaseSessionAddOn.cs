using System.Diagnostics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Base of the session add-ons: a session type that an add-on brings, with its names, images
    /// and the ways it connects. What an add-on does not support answers null or false.
    /// </summary>
    public abstract class BaseSessionAddOn : ISessionAddOn
    {
        /// <summary>
        /// The add-on's description.
        /// </summary>
        public abstract string AddOnDescription { get; }

        /// <summary>
        /// The add-on's fixed id.
        /// </summary>
        public abstract Guid AddOnID { get; }

        /// <summary>
        /// The add-on's name.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// The add-on's version; none by default.
        /// </summary>
        public virtual string AddOnVersion => null;

        /// <summary>
        /// The category of the sessions the add-on makes.
        /// </summary>
        public virtual ConnectionCategory ConnectionCategory => ConnectionCategory.Other;

        /// <summary>
        /// The large image of the session type; none by default.
        /// </summary>
        public virtual Image LargeImage => null;

        /// <summary>
        /// The small image of the session type; none by default.
        /// </summary>
        public virtual Image SmallImage => null;

        /// <summary>
        /// Whether the session shows embedded in the main window.
        /// </summary>
        public virtual bool SupportEmbedded => false;

        /// <summary>
        /// Whether the session can run in an external process.
        /// </summary>
        public bool SupportExternal => GetType().GetMethod(nameof(ConnectExternal)).DeclaringType != typeof(BaseSessionAddOn);

        /// <summary>
        /// Creates the editor of the add-on's settings.
        /// </summary>
        public abstract ISessionEditorUserControl CreateEditor();

        /// <summary>
        /// Starts the session in an external process; not supported by default.
        /// </summary>
        public virtual Process ConnectExternal(string parameters)
        {
            return null;
        }

        /// <summary>
        /// Creates the embedded view of the session; not supported by default.
        /// </summary>
        public virtual IEmbeddedSessionUserControl CreateEmbeddedFrame(string parameters)
        {
            return null;
        }
    }
}
