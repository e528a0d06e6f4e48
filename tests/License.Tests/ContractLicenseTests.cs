/*
 * Checks the licence contract code. It covers the certificate reader's errors for an unsigned
 * wrapper and for a file with a signature the reader does not accept, the validator's handling of
 * expiry with its slack period, machine name and user counts, and the marking of connectors as
 * licensed by species. The Validate helper builds a usage from a certificate with 30 slack days
 * for machine SRV1, lets each test adjust the licensed rights and the measured state, and returns
 * the reasons found.
 */
using System.Xml.Linq;
using Elberix.Connector.SpeciesInformation.XmlConfiguration;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;
using Elberix.FlowHome.Flow.Contract.License;
using Elberix.Framework.Serialization.BackwardCompatibility;
using Microsoft.Extensions.Logging.Abstractions;

namespace License.Tests;

public class ContractLicenseTests
{
    [Fact]
    public void CertificateReaderRefusesUnsignedAndForgedFiles()
    {
        var reader = new LicenseCertificateFileReader(NullLogger.Instance);
        // Without a Signature the reader reports a deserialize error; the file whose Signature it
        // rejects reports LicenseFileCorrupted instead.
        var unsigned = BcSerializer.Serialize(new LicenseCertificateFileSigned { LicenseCertificateFileSerialized = "{}" });
        var forged = BcSerializer.Serialize(new LicenseCertificateFileSigned { LicenseCertificateFileSerialized = "{}", Signature = "AAAA" });
        var path = Path.GetTempFileName();
        File.WriteAllText(path, forged);

        Assert.IsType<LicenseFileDeserializeSignedDataError>(reader.GetLicenseCertificateFromSignedData<FlowServerUsageRights>(unsigned).ReadError);
        var read = reader.GetLicenseCertificateFromFilePath<FlowServerUsageRights>(path);
        Assert.IsType<LicenseFileCorrupted>(read.ReadError);
        // A refused certificate carries no Contents, and the validator below still reports only
        // the read error for it.
        Assert.Null(read.Contents);
        File.Delete(path);

        // The refused file stays refused at validation.
        var usage = new LicenseUsage<FlowServerUsageRights> { LicenseCertificate = read, CertificateUsageState = new() };
        Assert.IsType<LicenseFileCorrupted>(Assert.Single(new LicenseUsageValidator().ValidateFlowServerLicenseUsage(usage)));
    }

    private static List<LicenseViolationReason> Validate(int daysPastExpiry, string machine, Action<FlowServerUsageRights> rights, Action<FlowServerUsageRights> state)
    {
        var expiry = new DateTime(2024, 1, 1);
        var usage = new LicenseUsage<FlowServerUsageRights>
        {
            LicenseCertificate = new() { Contents = new() { ExpirationDate = expiry, SlackPeriodDays = 30, MachineName = "SRV1" } },
            CertificateUsageState = new() { StateMeasureDate = expiry.AddDays(daysPastExpiry), MachineName = machine }
        };
        // The callbacks write straight into the UsageRights and UsageState objects created by the
        // default constructors of the contents and the state.
        rights(usage.LicenseCertificate.Contents.UsageRights);
        state(usage.CertificateUsageState.UsageState);
        return new LicenseUsageValidator().ValidateFlowServerLicenseUsage(usage);
    }

    [Fact]
    public void ExpiryAndMachineAreChecked()
    {
        Action<FlowServerUsageRights> none = _ => { };

        // The machine names differ only in case (srv1 against SRV1) and still match, and one day
        // past expiry gives no reason at all.
        Assert.Empty(Validate(1, "srv1", none, none));
        // Two days past expiry asks for renewal; at 31 days, one past the 30 slack days, the
        // licence is also no longer valid.
        Assert.IsType<LicenseUsageLicenseMustBeRenewed>(Assert.Single(Validate(2, "SRV1", none, none)));
        var expired = Validate(31, "SRV1", none, none);
        Assert.Contains(expired, r => r is LicenseUsageLicenseIsNoLongerValid);
        Assert.Contains(expired, r => r is LicenseUsageLicenseMustBeRenewed);
        // A different machine on the expiry day itself yields only the machine reason.
        Assert.IsType<LicenseUsageInvalidMachineName>(Assert.Single(Validate(0, "OTHER", none, none)));
    }

    [Fact]
    public void UserCountsAboveTheLicenseAreRefused()
    {
        Action<FlowServerUsageRights> state = s => { s.NumberOfFullUsers = 6; s.NumberOfDesignerUsers = 2; };

        // Six full users against five licensed is exceeded; two designers against two licensed is
        // not reported without a hard stop.
        Assert.IsType<FlowServerUsageMaximumFullUsersExceeded>(Assert.Single(Validate(0, "SRV1", r => { r.NumberOfFullUsers = 5; r.NumberOfDesignerUsers = 2; }, state)));
        // With HardStopUserLimit set, designers at the limit are also reported, as reached, giving
        // two reasons.
        var hardStop = Validate(0, "SRV1", r => { r.NumberOfFullUsers = 5; r.NumberOfDesignerUsers = 2; r.HardStopUserLimit = true; }, state);
        Assert.Equal(2, hardStop.Count);
        Assert.Contains(hardStop, r => r is FlowServerUsageMaximumDesignerUsersReached);
    }

    private class Catalogue : IConnectorDocumentProvider, IXmlConnectorInfoFilter
    {
        public XDocument GetConnectorsDocument() => XDocument.Parse("<c><x species='database' type='Db' /><x species='ftp' type='Ftp' /></c>");
        public XDocument GetCustomConnectorsDocument() => XDocument.Parse("<c><x species='mine' /></c>");
        public List<XmlConnectorInfo> FilterConnectors(List<XmlConnectorInfo> connectorInfos) => connectorInfos;
    }

    [Fact]
    public void ConnectorsAreMarkedLicensedBySpecies()
    {
        var catalogue = new Catalogue();

        var infos = LicenseConnectorInfoReader.GetConnectorLicenseInfos(new XmlConnectorInfoProvider(catalogue, catalogue), new List<string> { "database" });

        // The result keeps the catalogue order, with the custom entry folded into CustomConnector;
        // only 'database' is in the licensed list, and its type name comes from the type
        // attribute.
        Assert.Equal(new[] { "database:True", "ftp:False", "CustomConnector:False" }, infos.Select(i => $"{i.Species}:{i.IsLicensed}"));
        Assert.Equal("Db", infos[0].ConnectorTypeName);
    }
}
