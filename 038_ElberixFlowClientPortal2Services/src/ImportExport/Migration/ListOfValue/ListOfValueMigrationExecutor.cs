/*
 * Imports lists of values one at a time through the migration service. It then gives the mapper a
 * table that links each exported list's id to the id it got on import, so later mapping can use
 * the new ids. The parentId argument is never read: every Add call receives null and 0.
 */
using System;
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue.Models;

namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue
{
    public class ListOfValueMigrationExecutor : IListOfValueMigrationExecutor, IImportExecutor<ListOfValueToMap>
    {
        private readonly IListOfValueMapper listOfValueMapper;
        private readonly IListOfValueMigrationService lovImportService;

        public ListOfValueMigrationExecutor(IListOfValueMigrationService lovImportService,
            IListOfValueMapper listOfValueMapper)
        {
            this.listOfValueMapper =
                listOfValueMapper ?? throw new ArgumentNullException(nameof(listOfValueMapper));

            this.lovImportService =
                lovImportService ?? throw new ArgumentNullException(nameof(lovImportService));
        }

        public void AddMany(IList<ListOfValueToMap> items, int? parentId = null)
        {
            // Keyed by exported id. Dictionary.Add throws if two items that both import share an
            // exported id.
            var listOfValueIdReferences = new Dictionary<Guid, Guid>();

            foreach (var item in items)
            {
                var importedListOfValue = this.lovImportService.Add(item, null, 0);

                // A null import result leaves that list out of the table, so nothing maps its
                // exported id.
                if (importedListOfValue != null)
                    listOfValueIdReferences.Add(item.Lov.Id, importedListOfValue.Id);
            }

            // Runs once after the loop, and still runs with an empty table when items is empty.
            this.listOfValueMapper.SetupListOfValueMappers(listOfValueIdReferences);
        }
    }
}
