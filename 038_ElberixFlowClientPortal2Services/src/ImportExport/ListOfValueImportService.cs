/*
 * Turns one imported list-of-value DTO into a new LOV entity, or reuses an existing one. Its
 * workflow, connector and cascading lookup references are rewritten to the ids and names on the
 * target system. The configuration JSON is deserialized, remapped through the datasource import
 * mapper, and serialized back into the entity.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Helpers;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class ListOfValueImportService : IImportService<LovDto, DAL.Entities.Lov>
    {
        private readonly IDatasourceImportMapper datasourceImportMapper;
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly INcJsonConverter converter;
        private readonly IListOfValueMapper listOfValueMapper;

        public ListOfValueImportService(IPortalUnitOfWork portalUnitOfWork,
            IDatasourceImportMapper datasourceImportMapper, INcJsonConverter converter,
            IListOfValueMapper listOfValueMapper)
        {
            this.datasourceImportMapper = datasourceImportMapper;
            this.portalUnitOfWork = portalUnitOfWork;
            this.converter = converter;
            this.listOfValueMapper = listOfValueMapper;
        }

        public DAL.Entities.Lov Add(LovDto lovDto, int? parentId = null, int orderId = 0)
        {
            // An LOV whose id is already present is skipped and null is returned, which the
            // executor treats as no mapping. SingleOrDefault throws if more than one row has this
            // id.
            var lovFromDb = portalUnitOfWork.LovRepository.Get().SingleOrDefault(x => x.Id == lovDto.Id);
            if (lovFromDb is not null)
                return null;

            // A name match returns the existing row unchanged and adds nothing, so the executor
            // maps the source id to that row's id.
            var lov = portalUnitOfWork.LovRepository.Get().FirstOrDefault(x => x.Name == lovDto.Name);

            if (lov is not null)
                return lov;

            var configurationDto = converter.DeserializeObject<StandardDataSourceConfiguration>(lovDto.Configuration);
            
            // The workflow id is remapped only when it is non-empty and known to the mapper;
            // unknown ids stay as exported.
            if (!string.IsNullOrEmpty(configurationDto.Workflow?.Id) && datasourceImportMapper.WorkflowMapping.ContainsKey(configurationDto.Workflow.Id))
            {
                configurationDto.Workflow.Id = datasourceImportMapper.WorkflowMapping[configurationDto.Workflow.Id].TargetId;
            }

            // The same rule applies to the connector name, which maps straight to the target name
            // rather than to an object with a TargetId.
            if (!string.IsNullOrEmpty(configurationDto.Query?.ConnectorName) && datasourceImportMapper.ConnectorMapping.ContainsKey(configurationDto.Query.ConnectorName))
            {
                configurationDto.Query.ConnectorName = datasourceImportMapper.ConnectorMapping[configurationDto.Query.ConnectorName];
            }

            var newLov = new DAL.Entities.Lov
            {
                Key = lovDto.Key,
                Value = lovDto.Value,
                Name = lovDto.Name,
                Configuration = converter.SerializeObject(configurationDto),
                IsCascading = ListOfValuesHelpers.IsCascading(lovDto.IsCascading, configurationDto),
                CascadingLookupLovId = lovDto.CascadingLookupLovId
            };

            // Only cascading LOVs with a non-empty lookup id are remapped. If the referenced LOV
            // has no entry in the mapping, because it was not imported earlier in this batch, the
            // source lookup id is kept.
            if (newLov.IsCascading)
            {
                if (newLov.CascadingLookupLovId.HasValue)
                {
                    if (newLov.CascadingLookupLovId.Value != Guid.Empty && listOfValueMapper.ListOfValueMapping != null)
                    {
                        if (listOfValueMapper.ListOfValueMapping.TryGetValue(
                                newLov.CascadingLookupLovId.Value,
                                out var lookupItemId))
                            newLov.CascadingLookupLovId = lookupItemId;
                    }
                }
            }

            // The entity is staged in the repository only; no save is issued here.
            portalUnitOfWork.LovRepository.Add(newLov);

            return newLov;
        }
    }
}
