namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>
    /// Marks a Flow server interface or its client proxy; the error translation buses accept only
    /// such gateways. Declares no members.
    /// </summary>
    public interface IFlowServerGateway
    {
    }
}
