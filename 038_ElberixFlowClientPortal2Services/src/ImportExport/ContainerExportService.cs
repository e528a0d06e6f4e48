/*
 * Exports whole portlet containers. Each input id is loaded from the repository, mapped to an
 * export DTO and wrapped in its own BaseExportDto. Lists of values, workflows and connectors are
 * then gathered through the base class from the containers held in exportData, and translations
 * are selected by portlet id.
 */
using AutoMapper;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Workflows;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class ContainerExportService : BaseExportService<BaseExportDto, BaseExportInput> 
    {
        public ContainerExportService(
            IMapper mapper,
            IPortalUnitOfWork portalUnitOfWork,
            IPluginPackageService pluginPackageService,
            IWorkflowService workflowService,
            IConnectorService connectorService,
            INcJsonConverter ncJsonConverter) : base(mapper, portalUnitOfWork, pluginPackageService, workflowService, connectorService, ncJsonConverter)
        {
        }

        public override IList<LovDto> GetAssociatedListOfValues()
        {
            // ToList materializes the items, and then all of their containers are flattened into
            // one sequence for the base class scan.
            IEnumerable<PortletContainerExportDto> containers = this.exportData.Data.ToList().SelectMany(it => it.PortletContainers);
            return this.GetListOfValuesFromPortletsContainers(containers);
        }

        public override IList<string> GetAssociatedData(AssociatedDataType associatedDataType)
        {
            IEnumerable<PortletContainerExportDto> containers = this.exportData.Data.ToList().SelectMany(item => item.PortletContainers);
            return this.GetDataFromPortletContainers(containers, associatedDataType);
        }

        public override IEnumerable<TranslationExportDto> GetAssociatedTranslations(IEnumerable<int> portletIds)
        {
            // The ids are widened to int? so the Contains filter compares them with the
            // translation's PortletId. Translations whose portlet id is not in the list are left
            // out.
            List<int?> ids = portletIds.Select(portletId => (int?)portletId).ToList();
            IQueryable<Translation> translations = portalUnitOfWork.TranslationRepository
                .Get()
                .Where(x => ids.Contains(x.PortletId));
            return this.GetTranslationsForSelectedExport(translations);
        }

        /// <summary>
        /// This is virtual so a derived service can change how inputs become export items. It fills
        /// the caller's list in input order with one item per input, and repeated ids are not
        /// merged.
        /// </summary>
        protected virtual void AggregateData(IList<BaseExportDto> portletsContainer, IList<BaseExportInput> inputs)
        {
            foreach (var input in inputs)
            {
                var inputToExport = new BaseExportDto();
                PortletContainer containerFromRepository = portalUnitOfWork.PortletContainerRepository.GetById(input.Id);
                var container = mapper.Map<PortletContainerExportDto>(containerFromRepository);
                // The container's position is reset to row -1, column 0, whatever it was in the
                // source.
                container.Row = -1;
                container.Col = 0;
                inputToExport.PortletContainers.Add(container);
                portletsContainer.Add(inputToExport);
            }
        }

        public override IQueryable<BaseExportDto> GetMany(IList<BaseExportInput> aggregates)
        {
            var data = new List<BaseExportDto>();
            this.AggregateData(data, aggregates);
            // The in-memory list is wrapped as IQueryable to fit the base class's GetMany
            // contract.
            return data.AsQueryable();
        }
    }
}
