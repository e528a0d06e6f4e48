/*
 * Supplies the current walk logger, or null when there is none.
 */
using ElbeRix.Flow.Engine.Runtime;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public interface IWalkLoggerService
    {
        IWalkLogger GetLoggerOrNull();
    }
}
