/*
 * xUnit tests of AddOnManager against the add-on registry that the static constructor loads once
 * for the class. They cover looking up integrated add-ons and their names, finding entries whose
 * add-on is missing, and the installed check for optional VPN add-ons. They also cover
 * application-tag matching and the add-on encryption round trip. Entry builds a bare Connection of
 * a given type and subtype. Two tests set shared static state, OptionManager.Options and
 * ApplicationManager.Descriptor, which stays set for any test that runs after them.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;
using Daldevel.RemoteDesktopManager.Managers;
using RemoteDesktopManager.AddOn;
using Xunit;

namespace Daldevel.Tests
{
    public class AddOnManagerTests
    {
        private static readonly Guid Cisco = new Guid(CiscoAnyConnectVPNAddOn.ADDON_ID);

        /// <summary>
        /// The static constructor runs Load once, before the first test of the class touches
        /// AddOnManager.
        /// </summary>
        static AddOnManagerTests() => AddOnManager.Load();

        private static Connection Entry(ConnectionType type, string subType) => new Connection { ConnectionType = type, ConnectionSubType = subType };

        [Fact]
        public void LoadRegistersTheIntegratedAddOns()
        {
            Assert.True(AddOnManager.GetAddOnInfo(new Guid(TextAddOn.ADDON_ID), AddOnInfo.AddOnType.SessionToolAddOn).IsIntegrated);
            Assert.Equal("Text", AddOnManager.AddOnName(new Guid(TextAddOn.ADDON_ID).ToString()));
            Assert.Equal("AnyDesk", AddOnManager.AddOnName(AnyDeskAddOnDescriptor.ADDON_ID));
            // A name that is not a known add-on ID comes back unchanged.
            Assert.Equal("no guid", AddOnManager.AddOnName("no guid"));
            var vpns = VPNManager.Descriptors.OfType<AddOnVPNTypeDescriptor>().ToArray();
            // Seven distinct VPN add-on IDs are expected among the descriptors.
            Assert.Equal(7, vpns.Select(d => d.AddOnID).Distinct().Count());
            foreach (var vpn in vpns)
            {
                Assert.Equal(vpn.Name, AddOnManager.GetAddOnInfo(vpn.AddOnID, AddOnInfo.AddOnType.VpnAddOn).Name);
                // The "B" format with ToUpper gives the braced upper-case form, as in
                // {15E0A254-...}, matching the ADDON_ID constants.
                Assert.Equal(vpn.Name, AddOnManager.AddOnName(vpn.AddOnID.ToString("B").ToUpper()));
            }
        }

        [Fact]
        public void MissingAddOnsAreTheUnknownSubTypes()
        {
            var unknown = Guid.NewGuid().ToString();
            // An AddOn entry with an unknown ID reports that ID once; a Text entry reports
            // nothing.
            Assert.Equal(new[] { unknown }, AddOnManager.GetMissingAddOnID(Entry(ConnectionType.AddOn, unknown)));
            Assert.Empty(AddOnManager.GetMissingAddOnID(Entry(ConnectionType.Text, TextAddOn.ADDON_ID)));
            var missing = AddOnManager.GetMissingAddOns(new[] { Entry(ConnectionType.AddOn, Cisco.ToString().ToUpper()), Entry(ConnectionType.AddOn, Cisco.ToString()), Entry(ConnectionType.AddOn, unknown) });
            // The random ID is absent from the result, and the two spellings of Cisco count once,
            // kept in the first entry's case.
            Assert.Equal(new[] { Cisco.ToString().ToUpper() }, missing);
            Assert.True(AddOnManager.IsMissingAddOn(Entry(ConnectionType.AddOn, unknown)));
            Assert.False(AddOnManager.IsMissingAddOn(Entry(ConnectionType.AddOn, AnyDeskAddOnDescriptor.ADDON_ID)));
        }

        [Fact]
        public void OptionalAddOnInstalledFromTheListOrTheOptions()
        {
            // The list form finds the lower-case Cisco ID among other strings.
            Assert.True(AddOnManager.IsOptionalAddOnInstalled(Cisco, new[] { "x", Cisco.ToString() }));
            Assert.False(AddOnManager.IsOptionalAddOnInstalled(Cisco, new string[0]));
            var descriptor = VPNManager.Descriptors.OfType<AddOnVPNTypeDescriptor>().Single(d => d.AddOnID == Cisco);
            // The ??= keeps any Options that another test already made.
            OptionManager.Options ??= new Options();
            OptionManager.Options.InstalledAddOns = new[] { Cisco.ToString() };
            Assert.True(AddOnManager.IsOptionalAddOnInstalled(descriptor));
            OptionManager.Options.InstalledAddOns = new string[0];
            Assert.False(AddOnManager.IsOptionalAddOnInstalled(descriptor));
            // A plain VPNTypeDescriptor, which is not an add-on, counts as installed.
            Assert.True(AddOnManager.IsOptionalAddOnInstalled(new VPNTypeDescriptor()));
        }

        [Fact]
        public void SupportedApplicationByTag()
        {
            ApplicationManager.Descriptor ??= new RemoteDesktopManagerDescriptor();
            // An empty tag list matches every application. The match ignores case and the spaces
            // around commas.
            Assert.True(AddOnManager.IsSupportedApplication(""));
            Assert.True(AddOnManager.IsSupportedApplication("Other, " + ApplicationManager.Descriptor.ApplicationTag.ToLower() + " ,More"));
            Assert.False(AddOnManager.IsSupportedApplication("Other,More"));
        }

        [Fact]
        public void DecryptReversesEncryptOnlyWithTheSameAddOnID()
        {
            var encrypted = AddOnServices.Services.Encrypt("secret", "id");
            Assert.NotEqual("secret", encrypted);
            // Encrypt runs through AddOnServices and Decrypt through AddOnManager. With a
            // different ID the result is not the plain text, and no exception is thrown.
            Assert.Equal("secret", AddOnManager.Decrypt(encrypted, "id"));
            Assert.NotEqual("secret", AddOnManager.Decrypt(encrypted, "other"));
        }

        [Fact]
        public void TextAddOnEntriesAreTextEntriesWithItsID()
        {
            // The ID comparison ignores case, but the entry type must be Text.
            Assert.True(TextAddOn.IsAddOn(Entry(ConnectionType.Text, new Guid(TextAddOn.ADDON_ID).ToString().ToUpper())));
            Assert.False(TextAddOn.IsAddOn(Entry(ConnectionType.Web, new Guid(TextAddOn.ADDON_ID).ToString())));
        }
    }
}
