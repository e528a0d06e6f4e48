/*
 * Replaces the portal's navigation items, their role links, lists of values and translations with
 * the content of encrypted, compressed files from a configured input folder. Load first checks the
 * settings and the file manager and returns with existing data untouched if input is disabled, the
 * folder is unset or missing, or it holds no files. Only then does it delete the current data,
 * once, and read the files in turn. Each file is decrypted, decompressed and deserialized. Its
 * connector and workflow mappings are set up, then its lists of values and navigation items are
 * added, and finally the listener mappers run.
 */
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Services.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Dto;

namespace Elberix.Flow.Client.Portal2.Services.InputDataFeed
{
    public class InputDataFeed : IInputDataFeed
    {
        private readonly IDatasourceImportMapper datasourceImportMapper;
        private readonly IImportMapperInputExtractor<NavigationItemExportDto> navigationItemImportMapperInputExtractor;
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly ISettings settings;
        private readonly IListenerMapper listenerMapper;
        private readonly IImportExecutor<NavigationItemExportDto> importExecutor;
        private readonly IApiMessageService apiMessageService;
        private readonly IImportExecutor<LovDto> listOfValueImportExecutor;
        private readonly IInputDataFileManager inputDataFileManager;
        private readonly INcJsonConverter converter;

        public InputDataFeed(
            IApiMessageService apiMessageService,
            IImportExecutor<NavigationItemExportDto> importExecutor,
            IListenerMapper listenerMapper,
            IDatasourceImportMapper datasourceImportMapper,
            IImportMapperInputExtractor<NavigationItemExportDto> navigationItemImportMapperInputExtractor,
            IPortalUnitOfWork portalUnitOfWork,
            ISettings settings,
            IImportExecutor<LovDto> listOfValueImportExecutor,
            IInputDataFileManager inputDataFileManager,
            INcJsonConverter converter
        )
        {
            // Each dependency is checked when the object is built, so a missing registration fails
            // here rather than partway through Load, after data has been deleted.
            this.datasourceImportMapper = datasourceImportMapper ?? throw new ArgumentNullException(nameof(datasourceImportMapper));
            this.navigationItemImportMapperInputExtractor = navigationItemImportMapperInputExtractor ?? throw new ArgumentNullException(nameof(navigationItemImportMapperInputExtractor));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.listOfValueImportExecutor = listOfValueImportExecutor ?? throw new ArgumentNullException(nameof(listOfValueImportExecutor));
            this.inputDataFileManager = inputDataFileManager ?? throw new ArgumentNullException(nameof(inputDataFileManager));
            this.listenerMapper = listenerMapper ?? throw new ArgumentNullException(nameof(listenerMapper));
            this.importExecutor = importExecutor ?? throw new ArgumentNullException(nameof(importExecutor));
            this.apiMessageService = apiMessageService ?? throw new ArgumentNullException(nameof(apiMessageService));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        /// <summary>
        /// Load inputData based on Settings -> Application -> inputData.
        /// </summary>
        public void Load()
        {
            // Each guard up to the file count returns before any deletion, so a disabled or
            // misconfigured feed leaves the database as it is.
            if (!settings.EnableInputData)
            {
                return;
            }

            if (string.IsNullOrEmpty(settings.InputDataFolder))
            {
                return;
            }

            if (!inputDataFileManager.InputDataFolderExists())
            {
                return;
            }

            // The list is copied once, so the emptiness check and the import loop work on the same
            // set of files.
            var inputFileInfos = inputDataFileManager.GetAllFiles().ToList();

            // Wiping starts only once at least one file is present. An empty folder keeps the
            // current data.
            if (inputFileInfos.Count == 0)
            {
                return;
            }

            // Delete all Navigation Items before import data.
            foreach (var navigationItem in portalUnitOfWork.NavigationItemRepository.Get().ToList())
            {
                // Get() is copied with ToList in the loop header, so Delete runs without changing
                // the sequence being enumerated.
                portalUnitOfWork.NavigationItemRepository.Delete(navigationItem);
            }

            // Links between flow roles and navigation items are removed as well, so none remain
            // pointing at deleted items.
            foreach (var flowRoleToNavigationItem in portalUnitOfWork.FlowRoleToNavigationItemRepository.Get().ToList())
            {
                portalUnitOfWork.FlowRoleToNavigationItemRepository.Delete(flowRoleToNavigationItem);
            }

            // Delete all LoV before import data
            foreach (var listOfValue in portalUnitOfWork.LovRepository.Get().ToList())
            {
                portalUnitOfWork.LovRepository.Delete(listOfValue);
            }

            // Translations are removed as a whole collection in one call rather than one at a
            // time.
            portalUnitOfWork.TranslationRepository.Delete(portalUnitOfWork.TranslationRepository.Get());

            // Deletion happened once above, so each file adds on top of the files imported before
            // it, in the order GetAllFiles returns them.
            foreach (var fileEntry in inputFileInfos)
            {
                var res = inputDataFileManager.GetFileContent(fileEntry);

                if (string.IsNullOrEmpty(res))
                {
                    // An empty file is skipped, but the deletions above have already run by this
                    // point.
                    continue;
                }

                // decrytp, decompress the message
                var decrypted = apiMessageService.Decrypt(res);
                // Decryption runs before decompression. Reversing the two would hand encrypted
                // bytes to the decompressor.
                var decompressed = apiMessageService.Decompress(decrypted);

                // One payload carries the navigation items in Data, together with the connectors,
                // workflows and lists of values they depend on.
                var importer = converter.DeserializeObject<ExportDto<IList<NavigationItemExportDto>>>(decompressed);

                // we are configuring the mapper.
                var importMapperInput = navigationItemImportMapperInputExtractor.Get(importer.Connectors, importer.Workflows);

                // we need to overwrite the names of dtos that are targeted, in order to update it.
                foreach (var connectorImportInput in importMapperInput.Connectors)
                {
                    // as default, we overwrite the target name
                    connectorImportInput.TargetName = connectorImportInput.SourceName;
                }

                // Workflows keep both their source name and their source id, while connectors
                // above keep only their name.
                foreach (var workflowImportInput in importMapperInput.Workflows)
                {
                    // as default, we overwrite the target name
                    workflowImportInput.TargetName = workflowImportInput.SourceName;
                    workflowImportInput.TargetId = workflowImportInput.SourceId;
                }

                // the mapper, uses an workflow or connector without an Id, but with a ucParam's that points to the workflow or connector.
                datasourceImportMapper.SetupDatasourceMappers(importMapperInput.Workflows, importMapperInput.Connectors);

                // add listOfValues first because navigationItems will use them in some cases
                listOfValueImportExecutor.AddMany(importer.ListOfValues);
                // Navigation items are added only after their file's lists of values, which they
                // can reference.
                importExecutor.AddMany(importer.Data);

                // Listener mappers are applied once per file, after that file's items have been
                // added.
                listenerMapper.ApplyMappers();
            }
        }
    }
}
