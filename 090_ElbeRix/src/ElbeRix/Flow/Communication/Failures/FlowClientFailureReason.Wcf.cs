/*
 * Reasons a client-side call can fail; only a timeout is defined.
 */
namespace Elberix.Flow.Communication.Failures
{
    public enum FlowClientFailureReason
    {
        TimeOut
    }
}
