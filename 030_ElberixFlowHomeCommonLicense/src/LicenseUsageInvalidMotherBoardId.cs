/*
 * Reports an invalid license motherboard Id at severity 2; IsServerCritical lists it as critical.
 */
namespace Elberix.Flow.Home.Common.License
{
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
}
