// Stand-in for Syncfusion.Licensing: the licence check accepts no key as valid.
namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        // No key is valid here, so nothing is registered.
        public static void RegisterLicense(string licenseKey) { }
    }
}
