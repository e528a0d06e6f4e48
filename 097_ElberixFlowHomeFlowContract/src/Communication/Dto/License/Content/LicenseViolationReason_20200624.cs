/*
 * Defines the set of license problems that reading or checking can report. The abstract base fixes
 * Version 2 and exposes each reason's Severity number and Description text. It uses the runtime
 * class name as Name and decides through IsServerCritical which reasons are critical for the
 * server. Each concrete reason is a small subclass whose identity is its class. The first region
 * covers reading and validating license and usage files and machine binding, and the second covers
 * user limits that are exceeded or reached. Older stored forms are mapped by the archive
 * extension.
 */
using System;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.Archive;
using Elberix.Framework.Serialization.BackwardCompatibility;

namespace Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content
{
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// 2 - Added bool method IsServerCritical() which is used to determine if license restriction is critical for server
    /// </summary>
    public abstract class LicenseViolationReason : BcObject
    {
        /// <summary>
        /// 0 - Severity.Info
        /// 1 - Severity.Warning
        /// 2 - Severity.Error
        /// </summary>
        public abstract int Severity();
        /// <summary>
        /// Returns fixed English text. FlowServerUsageMaximumLimitedAppUsersExceeded is the only
        /// subclass that appends instance data to it.
        /// </summary>
        public abstract string Description();
        /// <summary>
        /// Comes from the runtime class, so a LicenseFileCorrupted instance yields
        /// "LicenseFileCorrupted". Renaming any subclass changes this value for whatever compares
        /// or stores it.
        /// </summary>
        public string Name => GetType().Name;

        /// <summary>
        /// No subclass sets Version itself, so this base constructor runs first for each of them
        /// and every reason carries Version 2.
        /// </summary>
        protected LicenseViolationReason()
        {
            Version = 2;
        }

        /// <summary>
        /// Criticality is decided by type, not by Severity. LicenseFileReadError has Severity 1 yet
        /// returns true here, while UsageFileCorrupted has Severity 2 and returns false. Because
        /// the checks use is, a subclass of any listed type also counts as critical. Ten types are
        /// listed, and any new reason returns false until it is added.
        /// </summary>
        public bool IsServerCritical()
        {
            // Listed are the four license file read and corruption errors, a license that is no
            // longer valid, and five machine binding mismatches. Usage file errors, the empty-data
            // reasons, user limit reasons, LicenseUsageInvalidCpuId and
            // LicenseUsageInvalidInstallationType are not listed.
            return this is LicenseFileReadError ||
                   this is LicenseFileDeserializeSignedDataError ||
                   this is LicenseFileDeserializeDataError ||
                   this is LicenseFileCorrupted ||
                   this is LicenseUsageLicenseIsNoLongerValid ||
                   this is LicenseUsageInvalidMachineName ||
                   this is LicenseUsageInvalidAzureId ||
                   this is LicenseUsageInvalidDomain ||
                   this is LicenseUsageInvalidMotherBoardId ||
                   this is LicenseUsageInvalidFlowServerAddress;
        }

        /// <summary>
        /// Hands this instance and the stored object to the archive mapping extension, which
        /// produces the current form from an older one.
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject)
        {
            return Archive._SerializationExtension.LicenseViolationReasonSerializationExtension.MapFromPreviousVersion(this, jObject);
        }
    }

    #region Settings is required to calculate the UsageFile
    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class LicenseFileReadError : LicenseViolationReason
    {
        /// <summary>
        /// This is Warning level on the base scale, yet IsServerCritical lists this type, so
        /// failing to load the license file still counts as critical.
        /// </summary>
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to load license file";
        }
    }

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class LicenseFileDeserializeSignedDataError : LicenseViolationReason
    {
        /// <summary>
        /// Also Warning level, and also in the IsServerCritical list, like the plain read error.
        /// </summary>
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to read license data";
        }
    }

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class LicenseFileDeserializeDataError : LicenseViolationReason
    {
        /// <summary>
        /// Warning level, but it is listed in IsServerCritical, so a contents read failure is
        /// critical despite this low number.
        /// </summary>
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to read license certificate contents data";
        }
    }

    public class LicenseFileCorrupted : LicenseViolationReason
    {
        /// <summary>
        /// Error level, and among the LicenseFile reasons the only one that is both Error and
        /// listed in IsServerCritical.
        /// </summary>
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License file is corrupted";
        }
    }

    /// <summary>
    /// Error level but absent from IsServerCritical, so it is reported as an error without counting
    /// as critical.
    /// </summary>
    public class LicenseFileWithoutUsageFile : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License file was used without usage file";
        }
    }

    /// <summary>
    /// The usage file reasons from here to UsageFileInvalidMonth are Warning level, except
    /// UsageFileCorrupted. None of them is in the IsServerCritical list.
    /// </summary>
    public class UsageFileReadError : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to load usage file";
        }
    }

    public class UsageFileDeserializeSignedDataError : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to read usage file signed data";
        }
    }

    public class UsageFileDeserializeDataError : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to read usage file data";
        }
    }

    /// <summary>
    /// Error level and the only usage file reason above Warning, yet it is still not server
    /// critical.
    /// </summary>
    public class UsageFileCorrupted : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "Usage file is corrupted";
        }
    }

    public class UsageFileNotFromCustomerLicense : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Usage file generated from demo license";
        }
    }

    public class UsageFileInvalidLicenseId : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to calculate license Id from usage file";
        }
    }

    public class UsageFileNotEnoughLicenseUsage : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Usage file doesn't contain enough license usage measurements";
        }
    }

    public class UsageFileInvalidYear : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Usage file has incorrect year";
        }
    }

    public class UsageFileInvalidMonth : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Usage file has incorrect month";
        }
    }

    /// <summary>
    /// Warning level and not server critical, so a time difference is reported without counting as
    /// critical.
    /// </summary>
    public class IllegalTimeDifferenceBetweenFlowServerAndFlowHome : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Illegal time difference between Flow Server and Flow Home";
        }
    }

    /// <summary>
    /// This reason and the two empty-data reasons after it are Error level, but none of them
    /// appears in IsServerCritical.
    /// </summary>
    public class LicenseUsageEmptyLicenseCertificate : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "Empty license certificate";
        }
    }

    public class LicenseUsageEmptyCertificateUsageState : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "Empty certificate usage state";
        }
    }

    public class LicenseUsageEmptyCertificateContentsAndRejectionReason : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "Empty license certificate contents and rejection reason";
        }
    }

    /// <summary>
    /// Error level and in the IsServerCritical list. Apart from the file read errors and the
    /// machine binding checks, it is the only critical reason.
    /// </summary>
    public class LicenseUsageLicenseIsNoLongerValid : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License is no longer valid";
        }
    }

    /// <summary>
    /// Info level, the lowest on the scale, and not critical. It ranks two steps below
    /// LicenseUsageLicenseIsNoLongerValid.
    /// </summary>
    public class LicenseUsageLicenseMustBeRenewed : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0; // Info
        }

        public override string Description()
        {
            return "License must be renewed";
        }
    }

    /// <summary>
    /// Still a usable reason type, but the Obsolete attribute gives a build warning wherever code
    /// names it. It keeps Error level and is not server critical.
    /// </summary>
    [Obsolete("Configuration with empty domain and empty machine name is now allowed (Azure problems)")]
    public class LicenseUsageInvalidMachineAndDomainConfiguration : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License configuration error for machine name and domain";
        }
    }

    /// <summary>
    /// The binding checks from here to LicenseUsageInvalidMotherBoardId are all Error level and all
    /// in IsServerCritical, so it returns true for each of them.
    /// </summary>
    public class LicenseUsageInvalidMachineName : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License machine name is invalid";
        }
    }

    public class LicenseUsageInvalidAzureId : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License Azure Id is invalid";
        }
    }

    public class LicenseUsageInvalidDomain : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License domain name is invalid";
        }
    }

    public class LicenseUsageInvalidFlowServerAddress : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License flow server address is invalid";
        }
    }

    public class LicenseUsageInvalidMotherBoardId : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License motherboard Id is invalid";
        }
    }

    /// <summary>
    /// Error level like the binding checks above, but it is left out of IsServerCritical, so this
    /// reason alone does not count as critical.
    /// </summary>
    public class LicenseUsageInvalidCpuId : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License CPU Id is invalid";
        }
    }

    /// <summary>
    /// Like the CPU check, this is Error level but not in the IsServerCritical list.
    /// </summary>
    public class LicenseUsageInvalidInstallationType : LicenseViolationReason
    {
        public override int Severity()
        {
            return 2;
        }

        public override string Description()
        {
            return "License installation type is invalid";
        }
    }
    #endregion

    #region FlowServerUsageRights violations

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowServerUsageMaximumFullUsersExceeded : LicenseViolationReason
    {
        /// <summary>
        /// Every Exceeded reason in this region is Warning level and every Reached reason is Info
        /// level. None of them is in IsServerCritical.
        /// </summary>
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Full Users exceeded";
        }
    }

    /// <summary>
    /// Info level, one step below the matching Exceeded reason, so reaching the Full User limit is
    /// reported but not as a warning.
    /// </summary>
    public class FlowServerUsageMaximumFullUsersReached : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0; // Info
        }

        public override string Description()
        {
            return "Maximum number of active Full Users reached (new users will not be active)";
        }
    }

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowServerUsageMaximumMachineUsersExceeded : LicenseViolationReason
    {
        /// <summary>
        /// Machine Users follow the same split as Full Users: Warning when exceeded and Info when
        /// reached.
        /// </summary>
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Machine Users exceeded";
        }
    }

    public class FlowServerUsageMaximumMachineUsersReached : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0; // Info
        }

        public override string Description()
        {
            return "Maximum number of active Machine Users reached (new users will not be active)";
        }
    }

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowServerUsageMaximumPortalUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Portal Users exceeded";
        }
    }

    public class FlowServerUsageMaximumPortalUsersReached : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0;
        }

        public override string Description()
        {
            return "Maximum number of active Portal Users reached (new users will not be active)";
        }
    }

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowServerUsageMaximumTransactionUsersExceeded : LicenseViolationReason
    {
        /// <summary>
        /// Transaction Users have an Exceeded reason but no Reached counterpart in this region. The
        /// same holds for Limited Users and Limited App Users.
        /// </summary>
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Transaction Users exceeded";
        }
    }

    public class FlowServerUsageMaximumLimitedUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of Limited User access rights exceeded";
        }
    }

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowServerUsageMaximumDesignerUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Designer Users exceeded";
        }
    }

    /// <summary>
    /// Info level. Designer and Administrator limits both have Reached reasons, unlike Transaction
    /// and Limited users.
    /// </summary>
    public class FlowServerUsageMaximumDesignerUsersReached : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0;
        }

        public override string Description()
        {
            return "Maximum number of active Designer Users reached (new users will not be active)";
        }
    }

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowServerUsageMaximumAdministratorUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Administrator Users exceeded";
        }
    }

    public class FlowServerUsageMaximumAdministratorUsersReached : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0;
        }

        public override string Description()
        {
            return "Maximum number of active Administrator Users reached (new users will not be active)";
        }
    }

    /// <summary>
    /// VERSION HISTORY
    /// 1 - Initial version
    /// </summary>
    public class FlowServerUsageMaximumLimitedAppUsersExceeded : LicenseViolationReason
    {
        /// <summary>
        /// Set only by the one-argument constructor. With the parameterless constructor it stays
        /// null, and Description ends right after the colon and space, because concatenating null
        /// adds nothing.
        /// </summary>
        private string applicationName;

        /// <summary>
        /// Leaves applicationName null; the base constructor still sets Version 2.
        /// </summary>
        public FlowServerUsageMaximumLimitedAppUsersExceeded() { }
        public FlowServerUsageMaximumLimitedAppUsersExceeded(string appName)
        {
            applicationName = appName;
        }

        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            // For example, built with "Sales", this returns "Maximum number of active App Users
            // exceeded for application : Sales".
            return "Maximum number of active App Users exceeded for application : " + applicationName;
        }
    }
    #endregion
}
