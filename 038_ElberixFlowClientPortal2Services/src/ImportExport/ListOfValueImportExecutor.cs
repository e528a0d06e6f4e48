/*
 * Imports a batch of list-of-value DTOs one at a time through the LOV import service. For each DTO
 * that yields an entity, it records the source id to target id pair in a dictionary handed to the
 * list-of-value mapper. The import service reads that map to rewrite cascading lookup ids to LOVs
 * created or matched earlier in the same batch.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport
{
    public class ListOfValueImportExecutor : IImportExecutor<LovDto>
    {
        private readonly IListOfValueMapper listOfValueMapper;
        private readonly IImportService<LovDto, Lov> lovImportService;

        public ListOfValueImportExecutor(IImportService<LovDto, Lov> lovImportService,
            IListOfValueMapper listOfValueMapper)
        {
            this.listOfValueMapper = listOfValueMapper ?? throw new ArgumentNullException(nameof(listOfValueMapper));
            this.lovImportService = lovImportService ?? throw new ArgumentNullException(nameof(lovImportService));
        }

        public void AddMany(IList<LovDto> items, int? parentId = null)
        {
            var mapping = new Dictionary<Guid, Guid>();
            // The empty map is registered before the loop, so the first item finds no mappings.
            listOfValueMapper.SetupListOfValueMappers(mapping);

            foreach (var item in items)
            {
                var lov = lovImportService.Add(item);

                if (lov is not null)
                {
                    // A null result means an LOV with this id already exists, and it gets no
                    // entry. TryAdd keeps the first pair if two items share an id.
                    mapping.TryAdd(item.Id, lov.Id);
                    listOfValueMapper.SetupListOfValueMappers(mapping);
                }
            }
        }
    }
}
