/*
 * Keeps a bounded, persisted list of recently used Flow servers. FromSaved seeds the queue from
 * the saver's Read, cut down to the limit. Each registration updates the queue and writes the
 * whole list back through the saver. Because new entries are appended, the newest connection comes
 * last when enumerating.
 */
namespace ElbeRix.Flow.Client.Presenter.Unconnected
{
  using Flow.Client.Presenter.Values;
  using System.Collections.Generic;

  public class FlowServerConnectionHistory : IFlowServerConnectionHistory
  {
    private readonly LimitedQueue<HistoricalFlowServerConnection> _history;

    public static FlowServerConnectionHistory FromSaved(IHistorySaver historySaver, int numberOfHistoricalItems)
    {
      return new FlowServerConnectionHistory(historySaver, historySaver.Read(), numberOfHistoricalItems);
    }

    protected FlowServerConnectionHistory(
      IHistorySaver historySaver,
      IEnumerable<HistoricalFlowServerConnection> connections,
      int numberOfHistoricalConnections)
    {
      this.HistorySaver = historySaver;
      this._history = new LimitedQueue<HistoricalFlowServerConnection>(
        connections, numberOfHistoricalConnections);
    }

    public IHistorySaver HistorySaver { get; }

    public IEnumerable<HistoricalFlowServerConnection> GetHistoricalFlowServerConnections()
    {
      // Returns the live queue rather than a snapshot, so later registrations show through it.
      return this._history;
    }

    private void RemoveByAddress(FlowServerAddress address)
    {
      this._history.RemoveAll(item => item.Address.Equals(address));
    }

    public void RegisterFlowServerConnection(HistoricalFlowServerConnection connection)
    {
      // Removing first keeps one entry per address and moves a reused server to the newest
      // position instead of duplicating it. Pushing then evicts the oldest entry when over the
      // limit.
      this.RemoveByAddress(connection.Address);
      this._history.Push(connection);
      this.HistorySaver.Write(this._history);
    }
  }

  public class HistoricalFlowServerConnection
  {
    public HistoricalFlowServerConnection(FlowServerAddress address, string serverName)
    {
      this.Address = address;
      this.ServerName = serverName;
    }

    public FlowServerAddress Address { get; }

    public string ServerName { get; }

    /// <summary>
    /// Only the address counts, and FlowServerAddress compares case-insensitively, so entries with
    /// different server names but the same address are equal.
    /// </summary>
    public override bool Equals(object obj)
    {
      var candidate = obj as HistoricalFlowServerConnection;
      return candidate != null && candidate.Address.Equals(this.Address);
    }

    public override int GetHashCode()
    {
      return this.Address.GetHashCode();
    }
  }
}
