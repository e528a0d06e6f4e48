/*
 * Tells apart workflows resumable after a handover from those started by a seed.
 */
namespace ElbeRix.Flow.Client.Runtime.Menu
{
    public enum ResumableWorkflowType
    {
        HandedOver,
        Seed
    }
}
