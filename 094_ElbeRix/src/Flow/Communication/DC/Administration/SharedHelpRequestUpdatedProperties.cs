/*
 * Carries just the status and response comment of a help request.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedHelpRequestUpdatedProperties
    {
        public SharedHelpRequestStatus Status { get; set; }
        public string ResponseComment { get; set; }
    }
}
