/*
 * Checks a Flow server's measured usage against its license certificate and returns every
 * violation found. ValidateFlowServerLicenseUsage first rejects each missing input with a single
 * reason, then joins the results of two checks. ValidateSensitiveData compares the expiry date and
 * machine identity fields in the certificate with the measured state. FindUsageRightViolations
 * compares counted users and apps with the licensed limits. Both checks are lazy iterators that
 * run when AddRange enumerates them, and their reasons keep the order of the checks. An empty list
 * means no violation was found.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Elberix.FlowHome.Flow.Contract.License.Interfaces;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License
{
    public class LicenseUsageValidator : ILicenseUsageValidator
    {
        public List<LicenseViolationReason> ValidateFlowServerLicenseUsage(LicenseUsage<FlowServerUsageRights> licenseUsage)
        {
            var certificate = licenseUsage?.LicenseCertificate;
            var usageState = licenseUsage?.CertificateUsageState;

            // The guards run in order and each returns one reason: no certificate, then no usage
            // state, then no contents. When contents are missing, a read error recorded on the
            // certificate is passed through in place of the generic empty-contents reason.
            if (certificate == null)
            {
                return new List<LicenseViolationReason>
                {
                    new LicenseUsageEmptyLicenseCertificate()
                };
            }
            else if (usageState == null)
            {
                return new List<LicenseViolationReason>
                {
                    new LicenseUsageEmptyCertificateUsageState()
                };
            }
            else if (certificate.Contents == null)
            {
                if (certificate.ReadError != null)
                {
                    return new List<LicenseViolationReason> { certificate.ReadError };
                }

                return new List<LicenseViolationReason>
                {
                    new LicenseUsageEmptyCertificateContentsAndRejectionReason()
                };
            }

            // Date and identity reasons come before usage-limit reasons in the returned list.
            List<LicenseViolationReason> violationReasons = new List<LicenseViolationReason>();
            violationReasons.AddRange(ValidateSensitiveData(certificate.Contents, usageState.StateMeasureDate, usageState.MachineName, usageState.DomainName, usageState.MotherBoardId, usageState.AzureId, usageState.ServerAddress));
            violationReasons.AddRange(FindUsageRightViolations(certificate.Contents.UsageRights, usageState.UsageState));

            return violationReasons;
        }

        public IEnumerable<LicenseViolationReason> ValidateSensitiveData(CertificateContents<FlowServerUsageRights> contents, DateTime measureDate, string machineName, string domainName, string motherBoardId, string azureId, string flowServerAddress)
        {
            // The license stays valid for SlackPeriodDays after ExpirationDate. With a slack of 10
            // days, a measure taken 11 days after expiry yields this reason.
            if (contents.ExpirationDate.AddDays(contents.SlackPeriodDays) < measureDate)
            {
                yield return new LicenseUsageLicenseIsNoLongerValid();
            }

            // This check ignores the slack period and fires once 1 day and 6 hours have passed
            // since ExpirationDate. With a 10-day slack, a measure 2 days after expiry gives only
            // this reason, and one 11 days after gives both.
            if (contents.ExpirationDate.AddDays(1.0).AddHours(6.0) < measureDate)
            {
                yield return new LicenseUsageLicenseMustBeRenewed();
            }

            // An empty field on the certificate leaves that identity unrestricted. A set field
            // must match the measured value ignoring case, and a null measured value never matches
            // it.
            if (!string.IsNullOrEmpty(contents.MachineName) && !contents.MachineName.Equals(machineName, StringComparison.OrdinalIgnoreCase))
            {
                yield return new LicenseUsageInvalidMachineName();
            }
            if (!string.IsNullOrEmpty(contents.DomainName) && !contents.DomainName.Equals(domainName, StringComparison.OrdinalIgnoreCase))
            {
                yield return new LicenseUsageInvalidDomain();
            }
            if (!string.IsNullOrEmpty(contents.ServerAddress) && !contents.ServerAddress.Equals(flowServerAddress, StringComparison.OrdinalIgnoreCase))
            {
                yield return new LicenseUsageInvalidFlowServerAddress();
            }

            if (!string.IsNullOrEmpty(contents.MotherBoardId) && !contents.MotherBoardId.Equals(motherBoardId, StringComparison.OrdinalIgnoreCase))
            {
                yield return new LicenseUsageInvalidMotherBoardId();
            }

            if (!string.IsNullOrEmpty(contents.AzureId) && !contents.AzureId.Equals(azureId, StringComparison.OrdinalIgnoreCase))
            {
                yield return new LicenseUsageInvalidAzureId();
            }
        }

        /// <summary>
        /// Each count above its licensed limit yields an exceeded reason. With HardStopUserLimit
        /// set, a count exactly at a non-zero limit also yields a reached reason.
        /// </summary>
        private IEnumerable<LicenseViolationReason> FindUsageRightViolations(FlowServerUsageRights usageRights, FlowServerUsageRights usageState)
        {
            if (usageState.NumberOfFullUsers > usageRights.NumberOfFullUsers)
            {
                yield return new FlowServerUsageMaximumFullUsersExceeded();
            }
            if (usageState.NumberOfMachineUsers > usageRights.NumberOfMachineUsers)
            {
                yield return new FlowServerUsageMaximumMachineUsersExceeded();
            }
            if (usageState.NumberOfPortalUsers > usageRights.NumberOfPortalUsers)
            {
                yield return new FlowServerUsageMaximumPortalUsersExceeded();
            }
            if (usageState.NumberOfTransactionUsers > usageRights.NumberOfTransactionUsers)
            {
                yield return new FlowServerUsageMaximumTransactionUsersExceeded();
            }
            if (usageState.NumberOfLimitedUserWorkflowGrants > usageRights.NumberOfLimitedUserWorkflowGrants)
            {
                yield return new FlowServerUsageMaximumLimitedUsersExceeded();
            }
            // A null app list in the usage state means there are no apps to check.
            foreach (LicenseAppInfo usageStateAppInfo in usageState.LicenseAppsInfos ?? new List<LicenseAppInfo>())
            {
                // Apps are matched by AppId. An app missing from the licensed list gives null and
                // is skipped, while a null licensed list is compared against a new LicenseAppInfo.
                // SingleOrDefault throws if the licensed list holds the same AppId twice.
                LicenseAppInfo usageRightAppInfo = usageRights.LicenseAppsInfos == null ? new LicenseAppInfo() : usageRights.LicenseAppsInfos.SingleOrDefault((LicenseAppInfo app) => app.AppId == usageStateAppInfo.AppId);
                if (usageRightAppInfo != null && usageStateAppInfo.NumberOfAppUsers > usageRightAppInfo.NumberOfAppUsers)
                {
                    yield return new FlowServerUsageMaximumLimitedAppUsersExceeded(usageStateAppInfo.AppName);
                }
            }
            if (usageState.NumberOfDesignerUsers > usageRights.NumberOfDesignerUsers)
            {
                yield return new FlowServerUsageMaximumDesignerUsersExceeded();
            }
            if (usageState.NumberOfAdministratorUsers > usageRights.NumberOfAdministratorUsers)
            {
                yield return new FlowServerUsageMaximumAdministratorUsersExceeded();
            }
            // Reached checks cover designer, administrator, full, machine and portal users only.
            // The > 0 test keeps a zero limit with zero usage from being reported.
            if (usageRights.HardStopUserLimit)
            {
                if (usageState.NumberOfDesignerUsers == usageRights.NumberOfDesignerUsers && usageState.NumberOfDesignerUsers > 0)
                {
                    yield return new FlowServerUsageMaximumDesignerUsersReached();
                }
                if (usageState.NumberOfAdministratorUsers == usageRights.NumberOfAdministratorUsers && usageState.NumberOfAdministratorUsers > 0)
                {
                    yield return new FlowServerUsageMaximumAdministratorUsersReached();
                }
                if (usageState.NumberOfFullUsers == usageRights.NumberOfFullUsers && usageState.NumberOfFullUsers > 0)
                {
                    yield return new FlowServerUsageMaximumFullUsersReached();
                }
                if (usageState.NumberOfMachineUsers == usageRights.NumberOfMachineUsers && usageState.NumberOfMachineUsers > 0)
                {
                    yield return new FlowServerUsageMaximumMachineUsersReached();
                }
                if (usageState.NumberOfPortalUsers == usageRights.NumberOfPortalUsers && usageState.NumberOfPortalUsers > 0)
                {
                    yield return new FlowServerUsageMaximumPortalUsersReached();
                }
            }
        }
    }
}
