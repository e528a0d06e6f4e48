/*
 * Imports and pre-checks encrypted, compressed export packages. Each file is decrypted, then
 * decompressed, then deserialized into an ExportDto of navigation items, which reverses the export
 * pipeline. Post sets up the workflow and connector mappings once. It then feeds each file's lists
 * of values, items or portlet containers, table configurations and translations to their
 * importers, and applies the listener mappers only after every file is processed. Validate imports
 * nothing: it gathers each file's connector and workflow mappings under its filename and collects
 * the validator's messages into one ValidationMapperOutput.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;
using Elberix.Flow.Client.Portal2.Services.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.Translations;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Imports
{
    [Route("api/imports")]
    [NcAuthorize]
    public class ImportsController : BaseController
    {
        private readonly IDatasourceImportMapper datasourceImportMapper;
        private readonly IImportMapperInputExtractor<NavigationItemExportDto> navigationItemImportMapperInputExtractor;
        private readonly IListenerMapper listenerMapper;
        private readonly ITableConfigurationMapper tableConfigurationMapper;
        private readonly IImportExecutor<LovDto> listOfValueImportExecutor;
        private readonly IImportExecutor<NavigationItemExportDto> importExecutor;
        private readonly IImportExecutor<PortletContainerExportDto> portletContainerImportExecutor;
        private readonly IApiMessageService apiMessageService;
        private readonly INcJsonConverter converter;
        private readonly ITranslationImportService translationImportService;
        private readonly IImportRoleMapper importRoleMapper;
        private readonly IImportValidator importValidator;

        public ImportsController(
            IApiMessageService apiMessageService,
            IImportExecutor<NavigationItemExportDto> importExecutor,
            IImportExecutor<LovDto> listOfValueImportExecutor,
            IImportExecutor<PortletContainerExportDto> portletContainerImportExecutor,
            IListenerMapper listenerMapper,
            ITableConfigurationMapper tableConfigurationMapper,
            IDatasourceImportMapper datasourceImportMapper,
            IImportMapperInputExtractor<NavigationItemExportDto> navigationItemImportMapperInputExtractor,
            INcJsonConverter converter,
            ITranslationImportService translationImportService,
            IImportRoleMapper importRoleMapper,
            IHeaders headers,
            IHeadersReader headersReader,
            IImportValidator importValidator
        )
            : base(headers, headersReader)
        {
            this.datasourceImportMapper = datasourceImportMapper ?? throw new ArgumentNullException(nameof(datasourceImportMapper));
            this.navigationItemImportMapperInputExtractor = navigationItemImportMapperInputExtractor ?? throw new ArgumentNullException(nameof(navigationItemImportMapperInputExtractor));
            this.listenerMapper = listenerMapper ?? throw new ArgumentNullException(nameof(listenerMapper));
            this.tableConfigurationMapper = tableConfigurationMapper ?? throw new ArgumentNullException(nameof(tableConfigurationMapper));
            this.listOfValueImportExecutor = listOfValueImportExecutor ?? throw new ArgumentNullException(nameof(listOfValueImportExecutor));
            this.importExecutor = importExecutor ?? throw new ArgumentNullException(nameof(importExecutor));
            this.apiMessageService = apiMessageService ?? throw new ArgumentNullException(nameof(apiMessageService));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
            this.translationImportService = translationImportService ?? throw new ArgumentNullException(nameof(translationImportService));
            this.importRoleMapper = importRoleMapper ?? throw new ArgumentNullException(nameof(importRoleMapper));
            this.portletContainerImportExecutor = portletContainerImportExecutor ?? throw new ArgumentNullException(nameof(portletContainerImportExecutor));
            this.importValidator = importValidator ?? throw new ArgumentNullException(nameof(importValidator));
        }

        [HttpPost]
        public async Task Post([FromBody] ImportInput importInput)
        {
            // A null input or an empty file list returns without doing anything.
            if (importInput == null || importInput.FileInputs.Count == 0)
            {
                return;
            }

            // Set up once, before any file is processed.
            datasourceImportMapper.SetupDatasourceMappers(importInput.ConfiguredMappings.Workflows,
                    importInput.ConfiguredMappings.Connectors);

            foreach (var fileContent in importInput.FileInputs)
            {
                var decryptedFile = apiMessageService.Decrypt(fileContent);
                var decompressedFile = apiMessageService.Decompress(decryptedFile);

                // Every file is read as a navigation-item export, even when it holds a whole page;
                // the two cases are told apart below.
                var data = converter.DeserializeObject<ExportDto<IList<NavigationItemExportDto>>>(decompressedFile);
                // The role mapper is initialised with the sitting key again for each file, before
                // that file's items are queued.
                await importRoleMapper.Init(SittingKey);

                // Lists of values are queued for every file, whatever kind of export it is.
                listOfValueImportExecutor.AddMany(data.ListOfValues);
                if (data.Data != null)
                {
                    // An item counts as a navigation item only when it has a nonzero Id and a
                    // non-empty UniqueIdentifier, and one such item is enough to send the whole
                    // list down the navigation-item path. For example, two items that both have Id
                    // 0 give a count of 0, so their portlet containers are imported instead.
                    var numberOfNavigationItems = data.Data.Where(item => item.Id != 0 && !string.IsNullOrEmpty(item.UniqueIdentifier)).Count();

                    if (numberOfNavigationItems > 0)
                    {
                        //This a navigation item export
                        importExecutor.AddMany(data.Data);
                    }
                    else
                    {
                        //This is a portlet container export (entire page)
                        var portletContainers = data.Data.SelectMany(item => item.PortletContainers).ToList();
                        // Containers from all items are flattened into one list and attached to
                        // the page given by ActivePageId.
                        portletContainerImportExecutor.AddMany(portletContainers, importInput.ActivePageId);
                    }
                }

                // Draggable table configuration mappers are applied once per file, after that
                // file's items have been queued.
                tableConfigurationMapper.ApplyDraggableMappers();

                translationImportService.Import(data.Translations);
            }

            // Runs once, after all files have been handed to the importers.
            listenerMapper.ApplyMappers();
        }

        /// <summary>
        /// Files with blank content are skipped. For each remaining file, the mappings found for
        /// its connectors and workflows are recorded under the file's name, and its items are
        /// validated against SelectedPageId.
        /// </summary>
        [HttpPost("validation")]
        public ValidationMapperOutput Validate([FromBody] ValidationImportFileInput importFileInput)
        {
            var validatorOutput = new ValidationMapperOutput();

            var filesToValidate = importFileInput.FilesToValidate.Where(file => !string.IsNullOrWhiteSpace(file.Content));
            foreach (var fileToValidate in filesToValidate)
            {
                var filename = fileToValidate.Name;
                var decryptedFile = apiMessageService.Decrypt(fileToValidate.Content);
                var decompressedFile = apiMessageService.Decompress(decryptedFile);

                var data = converter.DeserializeObject<ExportDto<IList<NavigationItemExportDto>>>(decompressedFile);

                var mapperInput = navigationItemImportMapperInputExtractor.Get(data.Connectors, data.Workflows);
                validatorOutput.UpdateMappings(mapperInput, filename);

                var importValidationInput = new ImportValidationInput(data.Data, importFileInput.SelectedPageId);
                var validationResult = importValidator.Validate(importValidationInput);

                // A null result, a valid result, or an invalid result with no messages adds
                // nothing. Only the messages of a failed validation are collected, and each file's
                // messages are appended to ValidationIssues in turn.
                if (validationResult is null || validationResult.isValid || !validationResult.resultMessages.Any())
                {
                    //Everything was ok
                    continue;
                }

                validatorOutput.ValidationIssues.AddRange(validationResult.resultMessages);
            }

            return validatorOutput;
        }
    }
}
