/*
 * Rewrites the stored configuration text of portlets and lists of values into their current form.
 * Empty values get a default configuration, and non-empty ones are deserialized and serialized
 * again. For portlets, the plugin package matching the portlet's type does the conversion, and the
 * listener settings found in the configuration are also passed to the receiver service. Before
 * reading, each table is counted with a raw SQL command enlisted in the session's transaction, and
 * the repository is only read when the count is above zero. Each record is then written back
 * through its repository.
 */
using System;
using System.Linq;
using AutoMapper;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Plugins;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.ListOfValues;
using Elberix.Flow.Client.Portal2.Services.Receivers;

namespace Elberix.Flow.Client.Portal2.MigrationEngine
{
    public class PortletConfigurationManager : IPortletConfigurationManager
    {
        private readonly IPluginPackageService pluginPackageService;
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly IListOfValuesService listOfValuesService;
        private readonly IReceiverService receiverService;
        private readonly IMapper mapper;

        public PortletConfigurationManager(IPluginPackageService pluginPackageService, IPortalUnitOfWork portalUnitOfWork,
            IListOfValuesService listOfValuesService, IReceiverService receiverService, IMapper mapper)
        {
            this.pluginPackageService = pluginPackageService ?? throw new ArgumentNullException(nameof(pluginPackageService));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.listOfValuesService = listOfValuesService ?? throw new ArgumentNullException(nameof(listOfValuesService));
            this.receiverService = receiverService ?? throw new ArgumentNullException(nameof(receiverService));
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
        }

        /// <summary>
        /// Select Count(*) fails if Portlet or Lov is missing, so this method must run after the
        /// migrations that create them.
        /// </summary>
        public void EnsureConfigurations()
        {
            using (var command = portalUnitOfWork.GetSession()
                .Connection
                .CreateCommand())
            {
                // Enlisting the command in the session's transaction makes the raw count run
                // inside the same transaction as the repository reads and updates.
                command.CommandText = "Select Count(*) from Portlet";
                portalUnitOfWork.GetSession()
                    .Transaction
                    .Enlist(command);
                // ExecuteScalar returns the count as a boxed number. Going through ToString and
                // int.Parse turns it into an int whatever numeric type the provider returns; for
                // example, a boxed 3 becomes 3.
                var num = int.Parse(command.ExecuteScalar()
                    .ToString());
                if (num > 0)
                {
                    var portlets = portalUnitOfWork.PortletRepository.Get().ToList();
                    foreach (var portlet in portlets)
                    {
                        // The package is looked up by the portlet's PortletType code, so portlets
                        // of different types can have different configuration formats.
                        var pluginPackage = pluginPackageService.GetPluginPackageByCode(portlet.PortletType);
                        // A null or empty configuration is replaced by the package's empty
                        // configuration, which is already in its stored text form.
                        if (string.IsNullOrEmpty(portlet.Configuration))
                        {
                            portlet.Configuration = pluginPackage.GetEmptyConfigurationObject();
                        }
                        else
                        {
                            // config can be null, and in that case null is passed to the receiver
                            // service in place of the listener settings.
                            var config = pluginPackage.DeserializeConfigurationObject(portlet.Configuration);
                            // The receiver service takes a PortletDto, so the entity is mapped
                            // before the receivers from its listener configuration are added.
                            var portletDto = mapper.Map<PortletDto>(portlet);
                            receiverService.AddReceiversFromListenersConfig(portletDto, config?.ListenersConfiguration);

                            // The deserialized object is written back in the form the package's
                            // serializer now produces.
                            portlet.Configuration = pluginPackage.SerializeConfigurationObject(config);
                        }

                        // Update is called for every portlet, including ones whose configuration
                        // text comes out unchanged.
                        portalUnitOfWork.PortletRepository.Update(portlet);
                    }

                }
            }

            using (var command = portalUnitOfWork.GetSession()
                .Connection
                .CreateCommand())
            {
                // This repeats the count-and-enlist guard for the Lov table, which migration
                // 1563185962 gives its Configuration column.
                command.CommandText = "Select Count(*) from Lov";
                portalUnitOfWork.GetSession()
                    .Transaction
                    .Enlist(command);
                var num = int.Parse(command.ExecuteScalar()
                    .ToString());
                if (num > 0)
                {
                    var lovs =  portalUnitOfWork.LovRepository.Get().ToList();
                    foreach (var lov in lovs)
                    {
                        if (string.IsNullOrEmpty(lov.Configuration))
                        {
                            // An empty list-of-values configuration is set to a freshly created
                            // StandardDataSourceConfiguration, serialized by the list-of-values
                            // service.
                            lov.Configuration = listOfValuesService.SerializeConfigurationObject(new Plugins.PluginConfiguration.StandardDataSourceConfiguration());
                        }
                        else
                        {
                            // Unlike portlets, lists of values need no per-type package: a single
                            // service converts every row in both directions.
                            var config = listOfValuesService.DeserializeConfigurationObject(lov.Configuration);
                            lov.Configuration = listOfValuesService.SerializeConfigurationObject(config);
                        }

                        portalUnitOfWork.LovRepository.Update(lov);
                    }
                }
            }
        }
    }
}
