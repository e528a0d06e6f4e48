namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>
    /// Marks a class whose static factory methods build FlowServerFailure values; declares no
    /// members.
    /// </summary>
    public interface IFlowServerFailureCreator
    {
    }
}
