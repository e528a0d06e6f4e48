/*
 * Checks a Flow server license usage against its certificate and collects every violation found.
 * The full check first rejects a missing certificate, usage state or certificate contents with a
 * single reason. Otherwise it joins the expiry and machine-identity checks, fed from the usage
 * state, with the comparison of counted users against the certificate's rights. Feature flags from
 * IFlowFeatureRules switch the Azure id check and the per-app user limits on or off. Both checkers
 * are lazy iterators drained by AddRange, so the flags are read during validation.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Elberix.Flow.Home.Common.License;
using Elberix.Flow.Home.Common.Interfaces;
using ElbeRix.Flow.Home.Communication.DC.License.Content;
using Elberix.License.Interfaces;

namespace Elberix.License
{
    public class LicenseUsageValidator : ILicenseUsageValidator
    {
        /// <summary>
        /// Consulted on every validation, not cached, so a flag change takes effect on the next
        /// call.
        /// </summary>
        IFlowFeatureRules FlowFeatureRules { get; }
        public LicenseUsageValidator( IFlowFeatureRules flowFeatureRules)
        {
            FlowFeatureRules = flowFeatureRules;
        }

        public List<LicenseViolationReason> ValidateFlowServerLicenseUsage(LicenseUsage<FlowServerUsageRights> licenseUsage)
        {
            var licenseCertificateFile = licenseUsage?.LicenseCertificate;
            var certificateUsageState = licenseUsage?.CertificateUsageState;
            // A null usage also lands here, since both locals come through ?. and the certificate
            // is tested first.
            if (licenseCertificateFile == null)
                return new List<LicenseViolationReason> { new LicenseUsageEmptyLicenseCertificate() };

            if (certificateUsageState == null)
                return new List<LicenseViolationReason> { new LicenseUsageEmptyCertificateUsageState() };

            if (licenseCertificateFile.Contents == null)
            {
                // A certificate that failed to load carries its ReadError, which becomes the sole
                // reason.
                return licenseCertificateFile.ReadError != null
                    ? new List<LicenseViolationReason> { licenseCertificateFile.ReadError }
                    : new List<LicenseViolationReason> { new LicenseUsageEmptyCertificateContentsAndRejectionReason() };
            }

            // An empty result means the usage is valid; reasons from both checkers are kept in
            // order: expiry and identity first, then user counts.
            var violationReasons = new List<LicenseViolationReason>();
            violationReasons.AddRange(ValidateSensitiveData(licenseCertificateFile.Contents,
                certificateUsageState.StateMeasureDate,
                certificateUsageState.MachineName,
                certificateUsageState.DomainName,
                certificateUsageState.MotherBoardId,
                certificateUsageState.AzureId,
                certificateUsageState.ServerAddress));
            violationReasons.AddRange(FindUsageRightViolations(licenseCertificateFile.Contents.UsageRights,
                certificateUsageState.UsageState));
            return violationReasons;
        }


        /// <summary>
        /// Public so expiry and identity can be checked without a full usage; contents must be
        /// non-null, and checks run only as the sequence is enumerated.
        /// </summary>
        public IEnumerable<LicenseViolationReason> ValidateSensitiveData(CertificateContents<FlowServerUsageRights> contents,
            DateTime measureDate, string machineName, string domainName, string motherBoardId,
            string azureId, string flowServerAddress)
        {
            // With expiry on day D and 7 slack days, measuring on D+3 yields only "must be
            // renewed", while measuring on D+8 yields both reasons, because the later check also
            // holds. Measuring exactly at expiry passes both.
            if (contents.ExpirationDate.AddDays(contents.SlackPeriodDays) < measureDate)
                yield return new LicenseUsageLicenseIsNoLongerValid();

            if (contents.ExpirationDate < measureDate)
                yield return new LicenseUsageLicenseMustBeRenewed();

            // An empty MachineName in the certificate means no restriction; otherwise it must
            // match ignoring case. Domain, server address, motherboard id and Azure id follow the
            // same pattern.
            if (!string.IsNullOrEmpty(contents.MachineName) && !contents.MachineName.Equals(machineName, StringComparison.OrdinalIgnoreCase))
                yield return new LicenseUsageInvalidMachineName();

            if (!string.IsNullOrEmpty(contents.DomainName) && !contents.DomainName.Equals(domainName, StringComparison.OrdinalIgnoreCase))
                yield return new LicenseUsageInvalidDomain();

            if (!string.IsNullOrEmpty(contents.ServerAddress) && !contents.ServerAddress.Equals(flowServerAddress, StringComparison.OrdinalIgnoreCase))
                yield return new LicenseUsageInvalidFlowServerAddress();

            if (!string.IsNullOrEmpty(contents.MotherBoardId) && !contents.MotherBoardId.Equals(motherBoardId, StringComparison.OrdinalIgnoreCase))
                yield return new LicenseUsageInvalidMotherBoardId();

            // The Azure id is only compared when the demo Azure feature is on; otherwise any Azure
            // id passes.
            if (FlowFeatureRules.HasFeatureDemoLicenseAzure() &&
                !string.IsNullOrEmpty(contents.AzureId) && !contents.AzureId.Equals(azureId, StringComparison.OrdinalIgnoreCase))
                yield return new LicenseUsageInvalidAzureId();
        }

        /// <summary>
        /// Compares counts in the measured state with the licensed rights, yielding one reason per
        /// exceeded or, under a hard stop, exactly reached limit.
        /// </summary>
        IEnumerable<LicenseViolationReason> FindUsageRightViolations(FlowServerUsageRights usageRights,
            FlowServerUsageRights usageState)
        {
            // The test is strictly greater, so being at the limit is not an exceeded violation;
            // the hard-stop block reports that case separately.
            if (usageState.NumberOfFullUsers > usageRights.NumberOfFullUsers)
                yield return new FlowServerUsageMaximumFullUsersExceeded();
            if (usageState.NumberOfMachineUsers > usageRights.NumberOfMachineUsers)
                yield return new FlowServerUsageMaximumMachineUsersExceeded();
            if (usageState.NumberOfPortalUsers > usageRights.NumberOfPortalUsers)
                yield return new FlowServerUsageMaximumPortalUsersExceeded();
            if (usageState.NumberOfTransactionUsers > usageRights.NumberOfTransactionUsers)
                yield return new FlowServerUsageMaximumTransactionUsersExceeded();
            if (usageState.NumberOfLimitedUserWorkflowGrants > usageRights.NumberOfLimitedUserWorkflowGrants)
                yield return new FlowServerUsageMaximumLimitedUsersExceeded();

            if (FlowFeatureRules.HasFeatureApplicationPackage())
            {
                // A null app list in the state means there are no apps to check.
                foreach (var usageStateAppInfo in usageState.LicenseAppsInfos ?? new List<LicenseAppInfo>())
                {
                    // With no app list in the rights, each app is compared with a newly
                    // constructed LicenseAppInfo; with a list, an app not found gives null and is
                    // skipped. SingleOrDefault throws if two rights entries share an AppId.
                    var licenseAppInfo = usageRights.LicenseAppsInfos == null ? new LicenseAppInfo() :
                        usageRights.LicenseAppsInfos.SingleOrDefault(app => app.AppId == usageStateAppInfo.AppId);
                    if (licenseAppInfo != null && usageStateAppInfo.NumberOfAppUsers > licenseAppInfo.NumberOfAppUsers)
                        yield return new FlowServerUsageMaximumLimitedAppUsersExceeded(usageStateAppInfo.AppName);
                }
            }

            // Designer and administrator limits are checked after the app loop, so their reasons
            // follow any app reasons in the output.
            if (usageState.NumberOfDesignerUsers > usageRights.NumberOfDesignerUsers)
                yield return new FlowServerUsageMaximumDesignerUsersExceeded();

            if (usageState.NumberOfAdministratorUsers > usageRights.NumberOfAdministratorUsers)
                yield return new FlowServerUsageMaximumAdministratorUsersExceeded();

            // Under HardStopUserLimit, hitting a limit exactly is also reported for designer,
            // administrator, full, machine and portal users; transaction users and limited
            // workflow grants have no reached check.
            if (usageRights.HardStopUserLimit)
            {
                // For example, rights of 5 designers with 5 counted yields "reached"; the
                // greater-than-zero guard keeps a limit of 0 with 0 counted from being reported.
                if (usageState.NumberOfDesignerUsers == usageRights.NumberOfDesignerUsers && usageState.NumberOfDesignerUsers > 0)
                    yield return new FlowServerUsageMaximumDesignerUsersReached();

                if (usageState.NumberOfAdministratorUsers == usageRights.NumberOfAdministratorUsers && usageState.NumberOfAdministratorUsers > 0)
                    yield return new FlowServerUsageMaximumAdministratorUsersReached();

                if (usageState.NumberOfFullUsers == usageRights.NumberOfFullUsers && usageState.NumberOfFullUsers > 0)
                    yield return new FlowServerUsageMaximumFullUsersReached();

                if (usageState.NumberOfMachineUsers == usageRights.NumberOfMachineUsers && usageState.NumberOfMachineUsers > 0)
                    yield return new FlowServerUsageMaximumMachineUsersReached();

                if (usageState.NumberOfPortalUsers == usageRights.NumberOfPortalUsers && usageState.NumberOfPortalUsers > 0)
                    yield return new FlowServerUsageMaximumPortalUsersReached();
            }
        }
    }
}
