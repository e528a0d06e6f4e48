/*
 * Empty common base for client and server failure types.
 */
namespace ElbeRix.Flow.Communication.Failures
{
    public abstract class FlowFailure
    {
    }
}
