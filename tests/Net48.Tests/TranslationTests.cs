using System.Diagnostics;
using Autofac;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Storage;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.TranslationEngine;
using OfficeOpenXml;

namespace Net48.Tests;

[Collection("Portal database")]
public class TranslationTests
{
    [Fact]
    public async Task TranslationsExportedToExcelAndImportedBackKeepAChangedValue()
    {
        var root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Elberix.slnx")))
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        using var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(root, "stubs/FlowServer/bin/Debug/net10.0/FlowServer.dll")}\" --urls http://127.0.0.1:0 --Users:0:Login=anna --Users:0:Password=secret")
            { UseShellExecute = false, RedirectStandardOutput = true });
        try
        {
            string line;
            while (!(line = await server.StandardOutput.ReadLineAsync()).Contains("Now listening on: "))
            {
            }
            var context = new FlowClientContext(new WebChannelProvider(), new InMemoryStorage(), new InMemoryStorage(), new NullIconStorage(),
                null, null, null, "en", "device-1", "tests", SharedClientType.Web, SharedClientSize.Large, false, null, EncryptExternalCredential.NotEnforced);
            var address = line.Substring(line.IndexOf("http", StringComparison.Ordinal)).Trim();
            var flowSession = await (await new FlowClient(address, context).MakeContact(true)).Result.StartSession("anna", "secret", []);

            var tabCode = Guid.NewGuid();
            PortalTests.In(s => s.Resolve<IHierarchicalEntityService<TabDto>>().Add(s.Resolve<IPortalService>().GetPortalIdentifier(),
                new TabDto { Code = tabCode, Title = "Sales", InternalName = "sales", FlowRoles = new List<string>() }));
            var code = tabCode + "-Title";
            PortalTests.In(s => { s.Resolve<ITranslationManagementService>().Synchronize(flowSession); return 0; });

            var search = new List<SearchPredicateDto> { new SearchPredicateDto { Key = "Language", Value = "de" } };
            var excel = PortalTests.In(s => s.Resolve<ITranslationManagementService>().Export(new PaginationDto { Search = search }));
            using var package = new ExcelPackage(new MemoryStream(Convert.FromBase64String(excel)));
            var sheet = package.Workbook.Worksheets.First();
            var row = Enumerable.Range(3, sheet.Dimension.End.Row - 2).Single(r => sheet.Cells[r, 1].Text == code);
            Assert.Equal(("de", "Sales"), (sheet.Cells[1, 1].Text, sheet.Cells[row, 2].Text));
            sheet.Cells[row, 3].Value = "Vertrieb";
            PortalTests.In(s => { s.Resolve<ITranslationManagementService>().Import(new MemoryStream(package.GetAsByteArray())); return 0; });

            Assert.Equal("Vertrieb", PortalTests.In(s => s.Resolve<ITranslationService>().GetTranslation(code, "de", "Sales")));
        }
        finally
        {
            server.Kill();
        }
    }
}
