/*
 * Lists previously recorded flow server connections and registers a new connection into that
 * history.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Unconnected
{
    public interface IFlowServerConnectionHistory
    {
        IEnumerable<HistoricalFlowServerConnection> GetHistoricalFlowServerConnections();
        void RegisterFlowServerConnection(HistoricalFlowServerConnection connection);
    }
}
