namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Map
{
    /// <summary>
    /// Builds the execution for the map's real-time data source.
    /// </summary>
    public interface IMapRealTimeDataSourceFactory : IDataSourceFactory
    {
    }
}
