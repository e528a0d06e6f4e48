/*
 * Turns one exported list-of-value DTO into a Lov entity, or reuses an existing one. An existing
 * id skips the import and an existing name returns that entity. Otherwise the configuration JSON
 * is deserialized, its workflow id and connector name are rewritten through the datasource import
 * mapper, and it is serialized back. The cascading lookup id is rewritten through the
 * list-of-value mapper before the new entity is added to the repository.
 */
using System;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Helpers;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public class ListOfValueImportService(
    IPortalUnitOfWork portalUnitOfWork,
    IDatasourceImportMapper datasourceImportMapper,
    INcJsonConverter converter,
    IListOfValueMapper listOfValueMapper)
: IImportService<LovDto, Lov>
{
    public Lov Add(LovDto lovDto, int? parentId = null, int orderId = 0)
    {
        // SingleOrDefault throws if more than one stored Lov has this id.
        var existingListOfValueById = portalUnitOfWork.LovRepository.Get().SingleOrDefault(x => x.Id == lovDto.Id);

        // Skip import if there already is a list of value with that id
        if (existingListOfValueById != null)
        {
            return null;
        }

        //Check if there is a list of value with this name, if yes, it needs to be mapped
        var existingListOfValue = portalUnitOfWork.LovRepository.Get().FirstOrDefault(x => x.Name == lovDto.Name);
        // The matched entity is returned unchanged and nothing is added; with several matches the
        // first one the query yields wins.
        if (existingListOfValue != null)
        {
            return existingListOfValue;
        }

        var listOfValueConfiguration = converter.DeserializeObject<StandardDataSourceConfiguration>(lovDto.Configuration);

        // A missing Workflow or an empty id skips the lookup, and an id with no mapping entry is
        // kept as exported.
        if (!string.IsNullOrEmpty(listOfValueConfiguration.Workflow?.Id))
        {
            if (datasourceImportMapper.WorkflowMapping.ContainsKey(listOfValueConfiguration.Workflow.Id))
            {
                // map workflowOid with existing workflow
                listOfValueConfiguration.Workflow.Id = datasourceImportMapper.WorkflowMapping[listOfValueConfiguration.Workflow.Id].TargetId;
            }
        }

        // Connector names map straight to target names, unlike workflows, whose mapping entries
        // carry a TargetId.
        if (!string.IsNullOrEmpty(listOfValueConfiguration.Query?.ConnectorName))
        {
            if (datasourceImportMapper.ConnectorMapping.ContainsKey(listOfValueConfiguration.Query.ConnectorName))
            {
                // map connectorOid with existing connector
                listOfValueConfiguration.Query.ConnectorName = datasourceImportMapper.ConnectorMapping[listOfValueConfiguration.Query.ConnectorName];
            }
        }

        var listOfValue = new Lov
        {
            Key = lovDto.Key,
            Value = lovDto.Value,
            Configuration = converter.SerializeObject(listOfValueConfiguration),
            Name = lovDto.Name,
            IsCascading = ListOfValuesHelpers.IsCascading(lovDto.IsCascading, listOfValueConfiguration),
            CascadingLookupLovId = lovDto.CascadingLookupLovId
        };

        if (listOfValue.IsCascading)
        {
            if (listOfValue.CascadingLookupLovId.HasValue)
            {
                // Only a non-empty id found in the mapping is replaced, e.g. with A mapped to B, A
                // becomes B; any other id stays as exported.
                if (listOfValue.CascadingLookupLovId.Value != Guid.Empty
                    && listOfValueMapper.ListOfValueMapping is not null
                    && listOfValueMapper.ListOfValueMapping.TryGetValue(listOfValue.CascadingLookupLovId.Value, out var uuid))
                {
                    listOfValue.CascadingLookupLovId = uuid;
                }
            }
        }

        // No save is called here; the entity is only added to the unit of work's repository.
        portalUnitOfWork.LovRepository.Add(listOfValue);

        return listOfValue;
    }
}
