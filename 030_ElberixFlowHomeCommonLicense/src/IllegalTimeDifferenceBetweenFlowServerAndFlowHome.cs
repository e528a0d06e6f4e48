/*
 * Reports a clock difference between Flow Server and Flow Home judged illegal, at severity 1;
 * IsServerCritical does not list it.
 */
namespace Elberix.Flow.Home.Common.License
{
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
}
