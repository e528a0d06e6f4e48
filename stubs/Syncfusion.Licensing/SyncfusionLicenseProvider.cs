// Stand-in for the Syncfusion.Licensing package, which NuGet does not serve here. It holds only
// the member that 057 Elberix.Flow.Client.Portal2.Web.Api, 043's ViewInjector, 074's StartupBase and
// 088's FlowBootApp call. The components such a key would unlock are stand-ins here too
// (stubs/Syncfusion.EJ2.PdfViewer.AspNet.Core, stubs/Syncfusion.Blazor, stubs/Android's MAUI image
// editor), so the key is taken and not checked.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    public static void RegisterLicense(string licenseKey)
    {
    }
}
