/*
 * Execution status: available, ongoing, completed, partly completed or done.
 */
namespace Elberix.Flow.Communication.DC
{
    public enum SharedExecutionStatus
    {
        Available,
        Ongoing,
        Completed,
        PartCompleted,
        Done
    }
}
