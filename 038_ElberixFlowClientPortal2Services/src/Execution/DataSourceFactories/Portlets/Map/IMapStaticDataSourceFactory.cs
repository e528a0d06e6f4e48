namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Map
{
    /// <summary>
    /// Builds the execution for the map's static data source.
    /// </summary>
    public interface IMapStaticDataSourceFactory : IDataSourceFactory
    {
    }
}
