/*
 * Models the outcome of reading license and usage files. LicenseFilesReadResult holds one
 * LicenseFileReadResult per file, and each of those carries either the file text or a
 * LicenseViolationReason. Every violation is a stateless subclass that reports a fixed integer
 * severity and a fixed English description, and exposes its own class name as Name. The subclasses
 * fall into three regions: license and usage-file reading, usage file validation, and user-count
 * limits. Severity values are 0, 1 and 2, and only LicenseUsageLicenseMustBeRenewed returns 0.
 */
using System;

namespace ElbeRix.Framework.License
{
    /// <summary>
    ///     This class represents result from reading of license and usage files
    ///     If LicenseFileReadResult is empty we could not read file from disk
    ///     If LicenseFileReadResult.FileData is empty we could not extract license file data
    ///     If LicenseFileReadResult.ViolationReason is empty then the reason is that license data is corrupted
    /// </summary>
    public class LicenseFilesReadResult
    {
        /// <summary>
        /// Neither property has a default, so each stays null until a reader assigns it, and
        /// callers must handle null before reaching FileData or ViolationReason.
        /// </summary>
        public LicenseFileReadResult LicenseFileReadResult { get; set; }
        public LicenseFileReadResult UsageFileReadResult { get; set; }
    }

    /// <summary>
    /// Each constructor sets at most one of the two properties, so whichever one is non-null tells
    /// success apart from failure.
    /// </summary>
    public class LicenseFileReadResult
    {
        public string FileData { get; set; }
        public LicenseViolationReason ViolationReason { get; set; }

        /// <summary>
        /// Leaves both FileData and ViolationReason null, so neither a success nor a failure is
        /// recorded yet.
        /// </summary>
        public LicenseFileReadResult() { }

        /// <summary>
        /// Success path: ViolationReason stays null. A null or empty fileData is stored as given,
        /// with no check.
        /// </summary>
        public LicenseFileReadResult(string fileData)
        {
            FileData = fileData;
        }

        /// <summary>
        /// Failure path: FileData stays null, so the reason object alone describes what went wrong.
        /// </summary>
        public LicenseFileReadResult(LicenseViolationReason violationReason)
        {
            ViolationReason = violationReason;
        }
    }

    #region License reading related violations (error and usage)
    /// <summary>
    ///     This class represents license specific errors.
    /// </summary>
    public abstract class LicenseViolationReason
    {
        /// <summary>
        /// Evaluated from the runtime type, so a UsageFileCorrupted instance yields
        /// "UsageFileCorrupted". No subclass overrides it, and renaming a subclass changes this
        /// value.
        /// </summary>
        public string Name => GetType().Name;

        /// <summary>
        /// Every override in this file returns a constant 0, 1 or 2. Nothing here defines how
        /// callers act on the number.
        /// </summary>
        public abstract int Severity();
        /// <summary>
        /// Every override returns one fixed sentence that holds no file name or other per-instance
        /// detail.
        /// </summary>
        public abstract string Description();
    }

    /// <summary>
    /// Loading stage for the license file, severity 1. It matches UsageFileReadError for the usage
    /// file.
    /// </summary>
    public class LicenseFileReadError : LicenseViolationReason
    {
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
    /// Signed-data stage of license reading, severity 1. It parallels
    /// UsageFileDeserializeSignedDataError.
    /// </summary>
    public class LicenseFileDeserializeSignedDataError : LicenseViolationReason
    {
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
    /// Contents-data stage of license reading, severity 1. It parallels
    /// UsageFileDeserializeDataError.
    /// </summary>
    public class LicenseFileDeserializeDataError : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Unable to read license certificate contents data";
        }
    }

    /// <summary>
    /// Severity 2, above the severity 1 given to the loading and deserializing failures before it.
    /// </summary>
    public class LicenseFileCorrupted : LicenseViolationReason
    {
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
    /// Severity 2. It flags a license file that arrives with no usage file.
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
    #endregion

    #region Usage file reading related violations

    /// <summary>
    /// First stage of usage file reading, severity 1, the counterpart of LicenseFileReadError.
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
    /// Severity 2 like LicenseFileCorrupted, so corruption ranks the same for both file kinds.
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

    /// <summary>
    /// Severity 1. Its description ties it to a usage file produced from a demo license.
    /// </summary>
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

    /// <summary>
    /// Severity 1. The threshold for "enough" measurements is not set in this class.
    /// </summary>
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

    /// <summary>
    /// UsageFileInvalidYear and UsageFileInvalidMonth both use severity 1 and differ only in their
    /// description.
    /// </summary>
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
    /// Severity 1. The allowed time difference is not set in this class.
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
    /// The three LicenseUsageEmpty violations all use severity 2.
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
    /// The only violation with severity 0, the lowest value in this file.
    /// </summary>
    public class LicenseUsageLicenseMustBeRenewed : LicenseViolationReason
    {
        public override int Severity()
        {
            return 0;
        }

        public override string Description()
        {
            return "License must be renewed";
        }
    }

    /// <summary>
    /// Marked Obsolete, so any reference to it raises a compiler warning. It still works and
    /// returns severity 2.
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
    /// Machine name, domain, server address, motherboard Id, CPU Id and installation type
    /// mismatches all use severity 2.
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

    #region License usage related violations
    /// <summary>
    /// All seven user-limit violations in this region use severity 1 and differ only by user
    /// category in the description.
    /// </summary>
    public class FlowServerUsageMaximumFullUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Full Users exceeded";
        }
    }

    public class FlowServerUsageMaximumMachineUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Machine Users exceeded";
        }
    }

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

    public class FlowServerUsageMaximumTransactionUsersExceeded : LicenseViolationReason
    {
        public override int Severity()
        {
            return 1;
        }

        public override string Description()
        {
            return "Maximum number of active Transaction Users exceeded";
        }
    }

    /// <summary>
    /// Unlike the other limit violations, this description counts Limited User access rights rather
    /// than active users.
    /// </summary>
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
    #endregion
}
