/*
 * Resolves the data source execution for a portlet request. Create reads the portlet's stored
 * configuration and lets the subclass map it into a DataSourceExecution. It then hands that stored
 * execution, together with the request's execution, to the strategy that
 * IDataSourceStrategyCreator picks for the session. Subclasses only fix the configuration type T
 * and supply that mapping.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories
{
    public abstract class DataSourceFactoryBase<T> : IDataSourceFactory where T : IDataSourceConfiguration
    {
        private readonly IDataSourceStrategyCreator dataSourceStrategyCreator;
        private readonly IPortletService portletService;

        protected DataSourceFactoryBase(IDataSourceStrategyCreator dataSourceStrategyCreator, IPortletService portletService)
        {
            this.dataSourceStrategyCreator = dataSourceStrategyCreator ?? throw new ArgumentNullException(nameof(dataSourceStrategyCreator));
            this.portletService = portletService ?? throw new ArgumentNullException(nameof(portletService));
        }

        public DataSourceExecution Create(ISessionContext sessionContext, DataSourceExecution executionFromRequest, int portletId)
        {
            // A portlet id of 0 skips the lookup and passes null as the stored execution, so the
            // result rests entirely on the strategy; the regular-user strategy throws on null.
            if (portletId == 0)
            {
                return dataSourceStrategyCreator.Create(sessionContext).Execute(executionFromRequest, null);
            }
            var configurationFromDb = portletService.GetDataSourceConfiguration(portletId);
            // The cast throws InvalidCastException when the portlet's stored configuration is not
            // a T.
            var executionFromDb = GetDataSourceExecutionFromDbConfiguration((T)configurationFromDb);
            return dataSourceStrategyCreator.Create(sessionContext).Execute(executionFromRequest, executionFromDb);
        }

        public abstract DataSourceExecution GetDataSourceExecutionFromDbConfiguration(T configuration);
    }
}
