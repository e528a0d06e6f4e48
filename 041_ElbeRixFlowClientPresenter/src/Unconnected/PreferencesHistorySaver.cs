/*
 * Stores the connection history as one delimited string under a single preferences key. Write
 * joins each connection's address and server name into a pair, then joins all pairs. Read reverses
 * this: it splits the stored string and has Choose keep the pairs that parse. A pair that throws
 * while parsing is logged through Try instead of stopping the read.
 */
namespace ElbeRix.Flow.Client.Presenter.Unconnected
{
  using Flow.Client.Presenter.Preferences;
  using Flow.Client.Presenter.Utilities;
  using Flow.Client.Presenter.Values;
  using ElbeRix.Framework.Util;
  using System.Collections.Generic;
  using System.Linq;

  public class PreferencesHistorySaver : IHistorySaver
  {
    public IPreferencesStore PreferencesStore { get; }

    public string Key { get; }

    public IExceptionCaughtLogger Logger { get; }

    public PreferencesHistorySaver(IPreferencesStore preferencesStore, string key, IExceptionCaughtLogger logger)
    {
      this.PreferencesStore = preferencesStore;
      this.Key = key;
      this.Logger = logger;
    }

    public void Write(IEnumerable<HistoricalFlowServerConnection> connections)
    {
      this.PreferencesStore.PutString(
        this.Key,
        DelimitedString.JoinEnumerable(connections.Select(c => DelimitedString.Join(c.Address.ToString(), c.ServerName)))
      );
    }

    public IEnumerable<HistoricalFlowServerConnection> Read()
    {
      return this.PreferencesStore
        .GetString(this.Key)
        .Select(DelimitedString.Split)
        .Select(strings => strings.Choose(this.TryParse))
        .OtherwiseEmpty();
    }

    private IMaybe<HistoricalFlowServerConnection> TryParse(string saved)
    {
      return this.Logger.Try(() => this.Parse(saved));
    }

    /// <summary>
    /// A pair with fewer than two parts throws at the indexer, and an address that
    /// FlowServerAddress rejects throws in its constructor. TryParse logs both cases and yields
    /// nothing for that pair.
    /// </summary>
    private HistoricalFlowServerConnection Parse(string saved)
    {
      var parts = DelimitedString.Split(saved);
      return new HistoricalFlowServerConnection(new FlowServerAddress(parts[0]), parts[1]);
    }
  }
}
