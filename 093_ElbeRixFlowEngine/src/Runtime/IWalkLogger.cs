/*
 * Logs info entries described by a WalkLogContext.
 */
namespace ElbeRix.Flow.Engine.Runtime
{
    public interface IWalkLogger
    {
        void LogInfo(WalkLogContext context);
    }
}
