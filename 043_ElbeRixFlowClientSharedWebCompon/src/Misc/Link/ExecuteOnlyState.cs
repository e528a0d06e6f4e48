/*
 * Holds one mutable RunMode value and has no other logic.
 */
using ElbeRix.Flow.Client.Presenter.Login;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;

public class ExecuteOnlyState
{
    public RunMode RunMode { get; set; }
}
