/*
 * Starts FlowHomeStandIn on a free local port and checks that a licence download against it
 * returns no signed data and an error starting with the REFUSED text.
 */
using Elberix.FlowHome.Flow.Contract.License;
using ElbeRix.Flow.Home.Client.License;
using ElbeRix.Framework;
using Microsoft.Extensions.Logging.Abstractions;

namespace License.Tests;

public class FlowHomeClientTests
{
    [Fact]
    public async Task LicenceDownloadIsRefusedByTheStandIn()
    {
        // Port 0 lets the host choose the port; the real address is read from Urls once it has
        // started.
        await using var flowHome = FlowHomeStandIn.Create(["--urls", "http://127.0.0.1:0"]);
        await flowHome.StartAsync();

        var result = new LicenseDownloader(NullLogger.Instance).DownloadLicense(flowHome.Urls.First(), "/flow",
            new NcAssemblyVersion { Major = 1 }, new LicenseFileReadResult(""), new LicenseFileReadResult(""), DateTime.UtcNow);

        Assert.Null(result.LicenseFileSignedDataOrNull);
        Assert.StartsWith("Download license error - " + FlowHomeStandIn.REFUSED, result.LicenseGenerateErrorOrNull);
    }
}
