/*
 * Base of the violation reasons: subclasses supply a severity and a description, and the base
 * derives a name and a server-critical flag from the runtime type. Severity does not decide
 * criticality: LicenseFileReadError is severity 1 and critical, while LicenseFileWithoutUsageFile
 * is severity 2 and not.
 */
namespace Elberix.Flow.Home.Common.License
{
    public abstract class LicenseViolationReason
    {
        /// <summary>
        /// Returns the runtime class name, e.g. "LicenseFileCorrupted", so renaming a subclass
        /// changes this value.
        /// </summary>
        public string Name => GetType().Name;

        public bool IsServerCritical()
        {
            // Returns true only for the ten listed types or classes derived from them; a new
            // reason stays non-critical unless added here.
            return
            (
                // file
                this is LicenseFileReadError ||  
                this is LicenseFileDeserializeSignedDataError ||
                this is LicenseFileDeserializeDataError ||
                this is LicenseFileCorrupted ||
                // usage
                this is LicenseUsageLicenseIsNoLongerValid ||
                this is LicenseUsageInvalidMachineName ||
                this is LicenseUsageInvalidAzureId ||
                this is LicenseUsageInvalidDomain ||
                this is LicenseUsageInvalidMotherBoardId ||
                this is LicenseUsageInvalidFlowServerAddress
            );
        }

        public abstract int Severity();

        public abstract string Description();
    }
}
