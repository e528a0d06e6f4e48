/*
 * Imports list-of-value DTOs one at a time and maps each source id to the id of the entity the
 * import service returns. That map is handed to the list-of-value mapper before the loop and again
 * after every new entry.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Import;

public class ListOfValueImportExecutor(
    IImportService<LovDto, Lov> lovImportService,
    IListOfValueMapper listOfValueMapper)
    : IImportExecutor<LovDto>
{
    private readonly IListOfValueMapper listOfValueMapper = listOfValueMapper ?? throw new ArgumentNullException(nameof(listOfValueMapper));
    private readonly IImportService<LovDto, Lov> lovImportService =
        lovImportService ?? throw new ArgumentNullException(nameof(lovImportService));

    public void AddMany(IList<LovDto> items, int? parentId = null)
    {
        var sourceAndTargetMap = new Dictionary<Guid, Guid>();
        listOfValueMapper.SetupListOfValueMappers(sourceAndTargetMap);

        foreach (var lovDto in items)
        {
            var newData = lovImportService.Add(lovDto);
            if (newData is not null)
            {
                // TryAdd keeps the first mapping if a source id appears twice in the list.
                sourceAndTargetMap.TryAdd(lovDto.Id, newData.Id);
                listOfValueMapper.SetupListOfValueMappers(sourceAndTargetMap);
            }
        }
    }
}
