// Stand-in for the Syncfusion.Licensing package, which NuGet does not serve here. It holds only
// the member that 057 Elberix.Flow.Client.Portal2.Web.Api calls. The components such a key would
// unlock are stand-ins here too (stubs/Syncfusion.EJ2.PdfViewer.AspNet.Core), so the key is taken
// and not checked.
namespace Syncfusion.Licensing;

public static class SyncfusionLicenseProvider
{
    public static void RegisterLicense(string licenseKey)
    {
    }
}
