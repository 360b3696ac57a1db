namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the program knows of an add-on: its id, name, kind and where it comes from.
    /// </summary>
    public class AddOnInfo
    {
        /// <summary>
        /// The kinds of add-on info.
        /// </summary>
        public enum AddOnType
        {
            VpnAddOn,
            SessionToolAddOn,
        }

        /// <summary>
        /// The add-on's fixed id.
        /// </summary>
        public Guid AddOnID { get; set; }

        /// <summary>
        /// The add-on's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The kind of add-on.
        /// </summary>
        public AddOnType Type { get; set; }

        /// <summary>
        /// The language a language add-on brings; none for the others.
        /// </summary>
        public string LanguageID { get; set; }

        /// <summary>
        /// The date of the add-on's last version.
        /// </summary>
        public DateTime LastVersionDate { get; set; }

        /// <summary>
        /// Whether the add-on is part of the program.
        /// </summary>
        public bool IsIntegrated { get; set; }

        /// <summary>
        /// Where the add-on's binaries are downloaded.
        /// </summary>
        public string BinairiesUrl { get; set; }

        /// <summary>
        /// The add-on's author.
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// The name of the add-on's SVG image.
        /// </summary>
        public string SvgName { get; set; }
    }
}
