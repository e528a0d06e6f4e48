/*
 * Returns the collected walk log contexts as a read-only list, and clears them.
 */
using ElbeRix.Flow.Engine.Runtime;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public interface IWalkLoggerReader
    {
        IReadOnlyList<WalkLogContext> GetLogs();

        void Clear();
    }
}
