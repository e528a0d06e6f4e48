/*
 * Covers the licence readers' error kinds for a file that is not a licence, a certificate wrapper
 * the reader reports as corrupted, and a usage wrapper without a signature. It then checks the
 * validator's reasons for one usage, before and after moving the measure date and the machine
 * name.
 */
using Elberix.Flow.Home.Common.Interfaces;
using Elberix.Flow.Home.Common.License;
using Elberix.Framework.Serialization.BackwardCompatibility;
using Elberix.License;
using ElbeRix.Flow.Home.Communication.DC.License.Content;
using Microsoft.Extensions.Logging.Abstractions;

namespace License.Tests;

public class LicenseTests
{
    [Fact]
    public void ReadersRefuseCorruptAndUnsignedFiles()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, "not a licence");
        var certificates = new LicenseCertificateFileReader(NullLogger.Instance);
        var forged = BcSerializer.Serialize(new LicenseCertificateFileSigned
            { LicenseCertificateFileSerialized = "{}", Signature = Convert.ToBase64String(new byte[128]) });
        var unsigned = BcSerializer.Serialize(new LicenseUsageFileSigned { LicenseUsageFileSerialized = "{}" });

        // Text that cannot be read as a signed wrapper gives the deserialize error, not the
        // corrupted one.
        Assert.IsType<LicenseFileDeserializeSignedDataError>(certificates.GetLicenseCertificateFromFilePath<FlowServerUsageRights>(path).ReadError);
        Assert.IsType<LicenseFileCorrupted>(certificates.GetLicenseCertificateFromSignedData<FlowServerUsageRights>(forged).ReadError);
        Assert.IsType<UsageFileDeserializeSignedDataError>(new LicenseUsageFileReader(NullLogger.Instance)
            .GetLicenseUsageFileFromSignedData<FlowServerUsageRights>(unsigned).ReadError);
        File.Delete(path);
    }

    [Fact]
    public void ValidatorRefusesExpiryMachineAndUserCount()
    {
        var expiry = new DateTime(2024, 3, 1);
        var usage = new LicenseUsage<FlowServerUsageRights>
        {
            LicenseCertificate = new LicenseCertificateFile<FlowServerUsageRights>
            {
                Contents = new CertificateContents<FlowServerUsageRights>
                {
                    ExpirationDate = expiry, SlackPeriodDays = 10, MachineName = "SRV1",
                    UsageRights = new FlowServerUsageRights { NumberOfFullUsers = 5, NumberOfDesignerUsers = 2, HardStopUserLimit = true }
                }
            },
            CertificateUsageState = new CertificateUsageState<FlowServerUsageRights>
            {
                MachineName = "srv1", StateMeasureDate = expiry.AddDays(5),
                UsageState = new FlowServerUsageRights { NumberOfFullUsers = 6, NumberOfDesignerUsers = 2 }
            }
        };
        // NoFeatures answers false to both feature checks, so only the licence data decides the
        // reasons.
        var validator = new LicenseUsageValidator(new NoFeatures());
        // Reasons runs the validation again on each call, so the second check sees the changes
        // made to usage after the first.
        string[] Reasons() => validator.ValidateFlowServerLicenseUsage(usage).Select(r => r.Name).ToArray();

        // Five days past expiry, within ten slack days, asks only for renewal. Six full users
        // against five is exceeded, and with the hard stop two designers against two counts as
        // reached; srv1 matches SRV1.
        Assert.Equal(new[] { "LicenseUsageLicenseMustBeRenewed", "FlowServerUsageMaximumFullUsersExceeded",
            "FlowServerUsageMaximumDesignerUsersReached" }, Reasons());

        // Eleven days is one past the slack period and the names no longer match, so the expiry
        // and machine reasons come first; Take(3) leaves the user-count reasons unchecked.
        usage.CertificateUsageState.StateMeasureDate = expiry.AddDays(11);
        usage.CertificateUsageState.MachineName = "OTHER";
        Assert.Equal(new[] { "LicenseUsageLicenseIsNoLongerValid", "LicenseUsageLicenseMustBeRenewed",
            "LicenseUsageInvalidMachineName" }, Reasons().Take(3));
    }

    class NoFeatures : IFlowFeatureRules
    {
        public bool HasFeatureDemoLicenseAzure() => false;
        public bool HasFeatureApplicationPackage() => false;
    }
}
