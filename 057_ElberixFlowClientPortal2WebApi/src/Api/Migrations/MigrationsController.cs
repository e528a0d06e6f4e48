/*
 * Migrates exported tab files into navigation items and validates such files before import. Post
 * logs general warnings and sets up datasource mappers from the configured workflow and connector
 * mappings. For each file it then deserializes it, registers its portlets with the migration
 * logger, maps it to navigation items, queues lists of values and items for import, and collects
 * the logger's entries. Listener mappers are applied once after all files. Validate deserializes
 * each file, extracts mapper input and merges it with the file name into one output. The mappers,
 * logger and executors are shared across these steps, so the order of calls matters.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Migrations
{
    [Route("api/migrations/navigationItems")]
    [NcAuthorize]
    public class MigrationsController : ControllerBase
    {
        private readonly INavigationItemMigrationExecutor navigationItemMigrationExecutor;
        private readonly IDatasourceImportMapper datasourceImportMapper;
        private readonly IListenerMapper listenerMapper;
        private readonly IListOfValueMigrationExecutor listOfValueMigrationExecutor;
        private readonly IImportExecutor<NavigationItemExportDto> importExecutor;
        private readonly IListOfValueMigrationMapper listOfValueMigrationMapper;
        /// <summary>
        /// Shared across the whole Post: portlets are registered on it and its logs are read in
        /// every pass.
        /// </summary>
        private readonly IMigrationLogger migrationLogger;
        private readonly IImportMapperInputExtractor<NavigationItemExportDto> navigationItemImportMapperInputExtractor;
        private readonly INcJsonConverter converter;

        public MigrationsController(
            IImportExecutor<NavigationItemExportDto> importExecutor,
            IListOfValueMigrationExecutor listOfValueMigrationExecutor,
            IListenerMapper listenerMapper,
            IDatasourceImportMapper datasourceImportMapper,
            INavigationItemMigrationExecutor navigationItemMigrationExecutor,
            IListOfValueMigrationMapper listOfValueMigrationMapper,
            IMigrationLogger migrationLogger,
            IImportMapperInputExtractor<NavigationItemExportDto> navigationItemImportMapperInputExtractor,
            INcJsonConverter converter)
        {
            this.listOfValueMigrationMapper = listOfValueMigrationMapper ?? throw new ArgumentNullException(nameof(listOfValueMigrationMapper));
            this.datasourceImportMapper = datasourceImportMapper ?? throw new ArgumentNullException(nameof(datasourceImportMapper));
            this.listenerMapper = listenerMapper ?? throw new ArgumentNullException(nameof(listenerMapper));
            this.listOfValueMigrationExecutor = listOfValueMigrationExecutor ?? throw new ArgumentNullException(nameof(listOfValueMigrationExecutor));
            this.importExecutor = importExecutor ?? throw new ArgumentNullException(nameof(importExecutor));
            this.navigationItemMigrationExecutor = navigationItemMigrationExecutor ?? throw new ArgumentNullException(nameof(navigationItemMigrationExecutor));
            this.migrationLogger = migrationLogger ?? throw new ArgumentNullException(nameof(migrationLogger));
            this.navigationItemImportMapperInputExtractor = navigationItemImportMapperInputExtractor ?? throw new ArgumentNullException(nameof(navigationItemImportMapperInputExtractor));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        [HttpPost]
        public List<PortletMigrationLogResult> Post([FromBody] ImportInput importInput)
        {
            var result = new List<PortletMigrationLogResult>();

            // A null body or an empty file list returns an empty list before any logger or mapper
            // is touched.
            if (importInput == null || importInput.FileInputs.Count == 0)
            {
                return result;
            }

            migrationLogger.LogGeneralWarnings();
            // Set up once, before the loop, so the configured workflow and connector mappings are
            // in place before any file is mapped.
            datasourceImportMapper.SetupDatasourceMappers(importInput.ConfiguredMappings.Workflows, importInput.ConfiguredMappings.Connectors);

            foreach (var fileContent in importInput.FileInputs)
            {
                // Each entry is JSON text read as a container of tab exports, and its Export is
                // what gets registered and mapped.
                var deserializedInput = converter.DeserializeObject<ExportContainerDto<TabExportDto>>(fileContent);

                // Portlets of this file are registered before Map, and the logs are read at the
                // end of the same pass.
                migrationLogger.RegisterPortlets(deserializedInput.Export);
                var items = navigationItemMigrationExecutor.Map(deserializedInput.Export);

                // GetAll is called on every pass after Map, so AddMany receives whatever the
                // mapper holds at that point, not only this file's lists of values.
                listOfValueMigrationExecutor.AddMany(listOfValueMigrationMapper.GetAll());
                importExecutor.AddMany(items);
                // Logs are appended once per file. With two files, result holds the first pass's
                // GetLogs output followed by the second pass's.
                result.AddRange(migrationLogger.GetLogs());
            }

            // Listener mappers run once, after every file has been queued, not once per file.
            listenerMapper.ApplyMappers();

            return result;
        }

        [HttpPost("validation")]
        public ValidationMapperOutput Validate([FromBody] ValidationImportFileInput importFileInput)
        {
            var result = new ValidationMapperOutput();

            // Files are handled in order and deserialized as in Post, but nothing is queued for
            // import or logged.
            foreach (var file in importFileInput.FilesToValidate)
            {
                var deserializedInput = converter.DeserializeObject<ExportContainerDto<TabExportDto>>(file.Content);

                // The extractor turns the container into mapper input, and UpdateMappings then
                // merges it into the shared output under this file's name.
                var preparedInput = navigationItemImportMapperInputExtractor.Get(deserializedInput);

                result.UpdateMappings(preparedInput, file.Name);
            }

            return result;
        }
    }
}
