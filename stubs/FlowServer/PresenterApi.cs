using ElbeRix.Flow.Communication.DC;

/// <summary>
/// The calls the client presenters (006) make that the other parts of the stand-in do not serve.
/// </summary>
public partial class FlowServerState
{
    /// <summary>
    /// The stand-in keeps no offline suitcases, so a logged-in user has none to download.
    /// </summary>
    private object Suitcases(FlowCall call) => WithSitting(call, _ => Ok(new List<SharedSuitcase>()));
}
