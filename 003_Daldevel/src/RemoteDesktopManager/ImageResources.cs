using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager
{
    public static class ImageResources
    {
        public static Image SessionAzureStorageLarge { get; set; }
        public static Image SessionAzureStorageSmall { get; set; }
        public static Image BatchActionAutomaticAutofillWebSmall { get; set; }
        public static Image BatchActionAutomaticAutofillWebLarge { get; set; }
        public static Image SessionVMwareVmrcConsoleLarge { get; set; }
        public static Image SessionVMwareVmrcConsoleSmall { get; set; }
        public static Image RibbonEditBatchLarge { get; set; }
        public static Image SessionExplorerLarge { get; set; }
        public static Image SessionExplorerSmall { get; set; }
        public static Image ApplicationSmall { get; set; }
        public static Image ApplicationLarge { get; set; }
    }
}
