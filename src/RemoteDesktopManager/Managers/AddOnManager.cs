/*
 * Keeps the registry of add-ons. Load installs the service provider and then registers each
 * built-in add-on. Each Register overload checks the add-on with ValidateAddOn before passing it
 * to the manager for its kind: connection types, VPN, session tools or import. Two static lists
 * hold the shared state: addOnDescriptors stops an ID and kind pair from registering twice, and
 * addOnInfos holds the entries that name lookups and missing-add-on checks read. Encrypt and
 * Decrypt join Key() with the add-on ID, so each add-on gets its own key.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using Daldevel.RemoteDesktopManager.Kernel;
using RemoteDesktopManager;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AddOnManager
    {
        /// <summary>
        /// Every add-on accepted by ValidateAddOn, one entry per ID and AddOnType pair; in this
        /// class it is read only to reject repeats.
        /// </summary>
        private static readonly List<AddOnDescriptor> addOnDescriptors = new List<AddOnDescriptor>();
        /// <summary>
        /// Entries built by RegisterAddOnInfo, in registration order, at most one per ID and
        /// AddOnInfo type.
        /// </summary>
        private static readonly List<AddOnInfo> addOnInfos = new List<AddOnInfo>();

        /// <summary>
        /// Each read builds a new array, so callers can't change the list, and each lookup below
        /// copies the whole list once.
        /// </summary>
        public static AddOnInfo[] AddOnInfos => addOnInfos.ToArray();

        /// <summary>
        /// Record of one accepted add-on: its file (null for built-in ones), display name, file
        /// version, ID and kind.
        /// </summary>
        public class AddOnDescriptor
        {
            public AddOnDescriptor(string fileName, string name, string version, Guid addOnID, AddOnType addOnType)
            {
                this.FileName = fileName;
                this.Name = name;
                this.Version = version;
                this.AddOnID = addOnID;
                this.AddOnType = addOnType;
            }

            public Guid AddOnID { get; private set; }
            public AddOnType AddOnType { get; private set; }
            public string FileName { get; private set; }
            public string Name { get; private set; }
            public string Version { get; private set; }

            /// <summary>
            /// Shows the name with the bare file name, e.g. name "X" and path "C:\a\b.dll" give "X
            /// (b.dll)".
            /// </summary>
            public override string ToString()
            {
                return this.Name + " (" + Path.GetFileName(FileName) + ")";
            }
        }

        /// <summary>
        /// Passed to AddOnServices.Init in Load; its Encrypt and Decrypt build the same key as the
        /// static methods below, so a value written through one can be read through the other.
        /// </summary>
        public class AddonServiceProvider : IAddOnServices
        {
            public string Decrypt(string encryptedValue, string addOnID)
            {
                return UnsafeEncryptionManager.Deobfuscate(encryptedValue, Key() + addOnID);
            }

            public string Encrypt(string value, string addOnID)
            {
                return UnsafeEncryptionManager.Obfuscate(value, Key() + addOnID);
            }

            public void SetClipboardText(string text)
            {
                // Always writes to the CLIPBOARD selection.
                ClipboardManager.SetText(text, ClipboardManager.Selection.CLIPBOARD);
            }

            public bool ShowErrorMessage(string message)
            {
                return UIService.ShowErrorMessage(message, false);
            }

            public void ShowMessage(string message)
            {
                UIService.ShowMessage(message);
            }
        }

        /// <summary>
        /// Resolves a display name in three steps: a connection-type descriptor whose SubType
        /// equals the ID, then an AddOnInfo whose ID equals the parsed Guid, else the input itself;
        /// null or empty comes back unchanged.
        /// </summary>
        public static string AddOnName(string addOnID)
        {
            if (string.IsNullOrEmpty(addOnID))
            {
                return addOnID;
            }

            var addOnName = ConnectionTypeManager.Descriptors.Where(d => d.SubType == addOnID).Select(d => d.Name).FirstOrDefault();
            if (!string.IsNullOrEmpty(addOnName))
            {
                return addOnName;
            }

            // A string that isn't a Guid makes the constructor throw, and the catch returns the
            // raw ID; a valid Guid with no matching entry returns null, not the ID.
            try
            {
                return AddOnName(new Guid(addOnID));
            }
            catch
            {
                return addOnID;
            }
        }

        public static string AddOnName(Guid addOnID)
        {
            return AddOnInfos.Where(a => a.AddOnID == addOnID).Select(a => a.Name).FirstOrDefault();
        }

        /// <summary>
        /// The key is Key() followed by the add-on ID, so a value must be decrypted with the same
        /// ID it was encrypted with.
        /// </summary>
        public static string Decrypt(string encryptedValue, string addOnID)
        {
            return UnsafeEncryptionManager.Deobfuscate(encryptedValue, Key() + addOnID);
        }

        public static string Encrypt(string value, string addOnID)
        {
            return UnsafeEncryptionManager.Obfuscate(value, Key() + addOnID);
        }

        /// <summary>
        /// First entry with this ID whatever its type, or null.
        /// </summary>
        public static AddOnInfo GetAddOnInfo(Guid addOnID)
        {
            return AddOnInfos.FirstOrDefault(addOnInfo => addOnInfo.AddOnID == addOnID);
        }

        /// <summary>
        /// Matches ID and type together; RegisterAddOnInfo relies on this so one ID can hold one
        /// entry per type.
        /// </summary>
        public static AddOnInfo GetAddOnInfo(Guid addOnID, AddOnInfo.AddOnType type)
        {
            return AddOnInfos.FirstOrDefault(addOnInfo => addOnInfo.AddOnID == addOnID && addOnInfo.Type == type);
        }

        /// <summary>
        /// Exact, case-sensitive match on LanguageID; a null argument matches an entry whose
        /// LanguageID is null.
        /// </summary>
        public static AddOnInfo GetAddOnInfo(string languageID)
        {
            return AddOnInfos.FirstOrDefault(addOnInfo => addOnInfo.LanguageID == languageID);
        }

        /// <summary>
        /// Returns null for a null connection; with no known type, a one-element array holding the
        /// sub-type if it is a Guid, else an empty array; otherwise whatever the descriptor
        /// reports.
        /// </summary>
        public static string[] GetMissingAddOnID(Connection connection)
        {
            if (connection == null)
                return null;

            ConnectionTypeDescriptor descriptor = ConnectionTypeManager.Find(connection);

            // The connection type is unknown
            if (descriptor == null)
            {
                // The connection is from an addon
                if (StringUtils.IsGuid(connection.ConnectionSubType))
                    return new string[] { connection.ConnectionSubType };

                return ArrayUtils.Empty;
            }

            return descriptor.GetMissingAddOnID(connection);
        }

        /// <summary>
        /// Collects IDs across all connections, skipping empty ones and ones already collected
        /// ignoring case, so "abc" and "ABC" count once. An ID that isn't a Guid is logged at debug
        /// level and skipped; a Guid is kept only when GetAddOnInfo finds an entry for it.
        /// </summary>
        public static string[] GetMissingAddOns(IEnumerable<Connection> connectionList)
        {
            if (connectionList == null)
                return ArrayUtils.Empty;

            List<string> missingAddOnIDs = new List<string>();

            foreach (Connection connection in connectionList)
            {
                string[] missing = GetMissingAddOnID(connection);
                if (missing != null)
                {
                    foreach (string id in missing)
                    {
                        if (!string.IsNullOrEmpty(id))
                        {
                            string missingID = id;
                            if (!missingAddOnIDs.Exists(s => s.ToUpper() == missingID.ToUpper()))
                            {
                                Guid guid;
                                try
                                {
                                    guid = new Guid(id);
                                }
                                catch (FormatException ex)
                                {
                                    LogManager.LogDebug(ex, false, true);
                                    continue;
                                }
                                if (GetAddOnInfo(guid) != null)
                                {
                                    missingAddOnIDs.Add(id);
                                }
                            }
                        }
                    }
                }
            }

            return missingAddOnIDs.ToArray();
        }

        /// <summary>
        /// True only for AddOn-type connections whose type descriptor can't be found.
        /// </summary>
        public static bool IsMissingAddOn(Connection connection)
        {
            if (connection == null)
                return false;

            return connection.ConnectionType == ConnectionType.AddOn && ConnectionTypeManager.Find(connection) == null;
        }

        /// <summary>
        /// Compares with Guid.ToString(), the lowercase hyphenated form, case-sensitively, so an
        /// entry stored in upper case or with braces won't match. A non-null list replaces the
        /// options list entirely.
        /// </summary>
        public static bool IsOptionalAddOnInstalled(Guid addOnID, string[] dataSourceInstalledAddOns = null)
        {
            if (dataSourceInstalledAddOns != null)
            {
                return dataSourceInstalledAddOns.ToList().Exists(s => s == addOnID.ToString());
            }

            return OptionManager.Options.InstalledAddOns.ToList().Exists(s => s == addOnID.ToString());
        }

        /// <summary>
        /// A null descriptor gives false; a descriptor that isn't an add-on VPN type counts as
        /// installed; add-on ones are checked against the options list.
        /// </summary>
        public static bool IsOptionalAddOnInstalled(VPNTypeDescriptor descriptor)
        {
            if (descriptor == null)
            {
                return false;
            }

            AddOnVPNTypeDescriptor addOnDescritor = descriptor as AddOnVPNTypeDescriptor;

            if (addOnDescritor == null)
            {
                return true;
            }

            return IsOptionalAddOnInstalled(addOnDescritor.AddOnID, null);
        }

        /// <summary>
        /// Empty tags mean every application. Otherwise the comma list matches when any trimmed tag
        /// equals the current application tag ignoring case, e.g. " abc,Def" matches a tag of
        /// "DEF".
        /// </summary>
        public static bool IsSupportedApplication(string tags)
        {
            if (string.IsNullOrEmpty(tags))
                return true;

            string[] tagArray = tags.Split(',');
            if (ArrayUtils.IsNullOrEmpty(tagArray))
                return true;

            return tagArray.Any(value => value.Trim().ToUpper() == ApplicationManager.Descriptor.ApplicationTag.ToUpper());
        }

        /// <summary>
        /// The provider is installed before any add-on is registered; the order of the calls below
        /// is the order of entries in addOnInfos, which the first-match lookups scan in turn.
        /// </summary>
        public static void Load()
        {
            AddOnServices.Init(new AddonServiceProvider());

            // ANYDESK
            RegisterIntegrated(new AnyDeskAddOnDescriptor(), new AnyDeskAddOnConnector());

            // VPN Providers
            RegisterIntegrated(new CiscoAnyConnectVPNAddOn());
            RegisterIntegrated(new TheGreenBowVPNAddOn());
            RegisterIntegrated(new NoMachineAddOn());
            RegisterIntegrated(new OpenVPNAddOn());
            RegisterIntegrated(new SonicWallNetExtenderAddOn());
            RegisterIntegrated(new SophosVPNAddOn());
            
            // TEXT
            RegisterIntegrated(new TextAddOn());
            RegisterIntegrated(new ViscosityAddOn());
        }

        /// <summary>
        /// Returns null when the add-on is null, its ID is already registered as a session add-on,
        /// or it supports neither embedded nor external use; otherwise the descriptor from
        /// ConnectionTypeManager.
        /// </summary>
        public static AddOnConnectionTypeDescriptor Register(string addOnFileName, ISessionAddOn sessionAddOn, bool isAddOn)
        {
            if (!ValidateAddOn(sessionAddOn, addOnFileName, AddOnType.Session))
            {
                return null;
            }

            // At least one connector is required
            if (!sessionAddOn.SupportEmbedded && !sessionAddOn.SupportExternal)
            {
                return null;
            }

            return ConnectionTypeManager.RegisterAddOn(sessionAddOn, isAddOn);
        }

        /// <summary>
        /// Same duplicate check for the VPN kind; null means rejected, otherwise VPNManager
        /// supplies the descriptor.
        /// </summary>
        public static AddOnVPNTypeDescriptor Register(string addOnFileName, IVPNAddOn vpnAddOn, bool isAddOn)
        {
            if (!ValidateAddOn(vpnAddOn, addOnFileName, AddOnType.VPN))
            {
                return null;
            }
            return VPNManager.RegisterAddOn(vpnAddOn, isAddOn);
        }

        /// <summary>
        /// Returns nothing, so a caller can't tell a rejected add-on from an accepted one.
        /// </summary>
        public static void Register(string addOnFileName, ISessionToolAddOn sessionToolAddOn, bool isAddOn)
        {
            if (!ValidateAddOn(sessionToolAddOn, addOnFileName, AddOnType.SessionTool))
            {
                return;
            }
            SessionToolManager.RegisterAddOn(sessionToolAddOn);
        }

        public static void Register(string addOnFileName, ISessionImportAddOn sessionImportAddOn, bool isAddOn)
        {
            if (!ValidateAddOn(sessionImportAddOn, addOnFileName, AddOnType.SessionImport))
            {
                return;
            }
            ImportExportManager.RegisterAddOn(sessionImportAddOn, isAddOn);
        }

        /// <summary>
        /// Built-in path: no file name and isAddOn false; only an accepted add-on is marked
        /// integrated and gets an entry in addOnInfos.
        /// </summary>
        public static void RegisterIntegrated(IVPNAddOn vpnAddOn)
        {
            var addOnDescriptor = Register(null, vpnAddOn, false);
            if (addOnDescriptor != null)
            {
                addOnDescriptor.IsIntegratedAddOn = true;
                RegisterAddOnInfo(addOnDescriptor, AddOnInfo.AddOnType.VpnAddOn, true);
            }
        }

        public static void RegisterIntegrated(ISessionAddOn sessionAddOn)
        {
            var addOnDescriptor = Register(null, sessionAddOn, false);
            if (addOnDescriptor != null)
            {
                addOnDescriptor.IsIntegratedAddOn = true;
                RegisterAddOnInfo(addOnDescriptor, AddOnInfo.AddOnType.SessionToolAddOn, true);
            }
        }

        /// <summary>
        /// Joins a separate descriptor and connector into one SplitSessionAddOn, then registers it
        /// like the overload above.
        /// </summary>
        public static void RegisterIntegrated(ISessionAddOnDescriptor sessionAddOnDescriptor, ISessionAddOnConnector sessionAddOnConnector)
        {
            var addOnDescriptor = Register(null, new SplitSessionAddOn(sessionAddOnDescriptor, sessionAddOnConnector), false);
            if (addOnDescriptor != null)
            {
                addOnDescriptor.IsIntegratedAddOn = true;
                RegisterAddOnInfo(addOnDescriptor, AddOnInfo.AddOnType.SessionToolAddOn, true);
            }
        }

        /// <summary>
        /// Localized label for an add-on kind; any other value gives an empty string.
        /// </summary>
        public static string ToString(AddOnType addOnType)
        {
            switch (addOnType)
            {
                case AddOnType.Session:
                    return Properties.BusinessResources.AddOnType_Session;
                case AddOnType.VPN:
                    return Properties.BusinessResources.AddOnType_VPN;
                case AddOnType.SessionImport:
                    return Properties.BusinessResources.AddOnType_Import;
                case AddOnType.SessionTool:
                    return Properties.BusinessResources.AddOnType_SessionTool;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// One ID may register once for each AddOnType.
        /// </summary>
        private static bool IsAlreadyRegistered(Guid addOnID, AddOnType addOnType)
        {
            return addOnDescriptors.Any(addOnInfo => addOnInfo.AddOnID == addOnID && addOnInfo.AddOnType == addOnType);
        }

        private static string Key()
        {
            return @"{ADDON-OBFUSCATION-KEY-PLACEHOLDER}"; // Do not modify all encrypted addon data will be lost
        }

        /// <summary>
        /// The first call for an ID and type pair creates the entry with fixed defaults and the
        /// current time; a repeat keeps the existing entry and only refreshes SvgName.
        /// </summary>
        private static void RegisterAddOnInfo(IAddOnOptionalInfo addOnOptionalInfo, AddOnInfo.AddOnType addOnType, bool integrated)
        {
            if (addOnOptionalInfo == null)
                return;

            AddOnInfo addOnInfo = GetAddOnInfo(addOnOptionalInfo.AddOnID, addOnType);
            if (addOnInfo == null)
            {
                addOnInfo = new AddOnInfo();
                addOnInfo.AddOnID = addOnOptionalInfo.AddOnID;
                addOnInfo.Name = addOnOptionalInfo.Name;
                addOnInfo.Type = addOnType;
                addOnInfo.LastVersionDate = DateTime.Now;
                addOnInfo.IsIntegrated = integrated;

                addOnInfo.BinairiesUrl = "https://api.vendor.example/Redirection/8a4b792e-ddf8-4678-9c79-a000b7bfeae4";
                addOnInfo.Author = "Daldevel";

                addOnInfos.Add(addOnInfo);
            }

            addOnInfo.SvgName = addOnOptionalInfo.SvgName;
        }

        /// <summary>
        /// Rejects null or an ID already taken for this kind; otherwise records the descriptor with
        /// the file's version and returns true, so a second call with the same pair fails.
        /// </summary>
        private static bool ValidateAddOn(IAddOn addOn, string addOnFileName, AddOnType addOnType)
        {
            if (addOn == null || IsAlreadyRegistered(addOn.AddOnID, addOnType))
            {
                return false;
            }
            addOnDescriptors.Add(new AddOnDescriptor(addOnFileName, addOn.Name, FileUtils.GetFileVersion(addOnFileName), addOn.AddOnID, addOnType));
            return true;
        }
    }
}
