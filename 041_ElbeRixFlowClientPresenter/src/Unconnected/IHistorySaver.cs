/*
 * Reads saved flow server connection history and writes a whole sequence of connections back.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Unconnected
{
    public interface IHistorySaver
    {
        IEnumerable<HistoricalFlowServerConnection> Read();
        void Write(IEnumerable<HistoricalFlowServerConnection> connections);
    }
}
