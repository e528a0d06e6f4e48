namespace ElbeRix.Portal.Services.ImportExport
{
    #region Using Directives

    using DTO.ImportExport;
    using System;
    using System.Collections.Generic;

    #endregion Using Directives

    /// <summary>
    /// Represents structure helper to mapping old portal element identifiers to new portal element identifiers.
    /// </summary>
    public class ImportObjectsMapper
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportObjectsMapper"/> class.
        /// </summary>
        public ImportObjectsMapper()
        {
            PortletIdsDictionary = new Dictionary<int, int>();
            TranslationCodesDictionary = new Dictionary<string, string>();
            ConnectorsDictionary = new Dictionary<string, string>();
            WorkflowsDictionary = new Dictionary<Guid, WorkflowImportMapperDto>();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets a dictionary which contains old portlet identifiers mappings to new portlet identifiers.
        /// </summary>
        public Dictionary<int, int> PortletIdsDictionary { get; }

        /// <summary>
        /// Gets a dictionary which contains old translation codes mappings to new translation codes.
        /// </summary>
        public Dictionary<string, string> TranslationCodesDictionary { get; }

        /// <summary>
        /// Gets a dictionary which contains old connectors mappings to new connectors.
        /// </summary>
        public Dictionary<string, string> ConnectorsDictionary { get; }

        /// <summary>
        /// Gets a dictionary which contains old workflow identifiers mappings to new workflow identifiers.
        /// </summary>
        public Dictionary<Guid, WorkflowImportMapperDto> WorkflowsDictionary { get; }

        /// <summary>
        /// Gets or sets a value indicating whether translations should be imported.
        /// </summary>
        public bool ImportTranslations { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether new entities should be added.
        /// </summary>
        public bool Add { get; set; }

        #endregion Public Properties

        #region Public Methods

        public void ClearPortletIdsDictionary()
        {
            PortletIdsDictionary.Clear();
        }

        public void ClearTranslationCodesDictionary()
        {
            TranslationCodesDictionary.Clear();
        }

        /// <summary>
        /// The first mapping for an old id wins; later ones for the same id are ignored.
        /// </summary>
        public void AddPortletIdMapping(int oldId, int newId)
        {
            if (!PortletIdsDictionary.ContainsKey(oldId))
            {
                PortletIdsDictionary.Add(oldId, newId);
            }
        }

        /// <summary>
        /// The first mapping for an old code is kept; a null old code makes ContainsKey throw.
        /// </summary>
        public void AddTranslationCodeMapping(string oldCode, string newCode)
        {
            if (!TranslationCodesDictionary.ContainsKey(oldCode))
            {
                TranslationCodesDictionary.Add(oldCode, newCode);
            }
        }

        /// <summary>
        /// Existing keys are not overwritten; earlier mappings take precedence.
        /// </summary>
        public void AddTranslationCodeMappings(IReadOnlyDictionary<string, string> mappings)
        {
            foreach (var mapping in mappings)
            {
                AddTranslationCodeMapping(mapping.Key, mapping.Value);
            }
        }

        public void AddConnectorMapping(string oldName, string newName)
        {
            // Null or empty old names are ignored; the first mapping per name wins.
            if (!string.IsNullOrEmpty(oldName) && !ConnectorsDictionary.ContainsKey(oldName))
            {
                ConnectorsDictionary.Add(oldName, newName);
            }
        }

        public void AddWorkflowMapping(Guid oldId, WorkflowImportMapperDto mapperDto)
        {
            // Null DTOs and empty workflow ids are skipped so lookups never return an unusable
            // mapping; an existing entry is never replaced.
            if (!WorkflowsDictionary.ContainsKey(oldId) && mapperDto != null && mapperDto.WorkflowId != Guid.Empty) //for preventing override by other object in dictionary and getting null object for workflows
            {
                WorkflowsDictionary.Add(oldId, mapperDto);
            }
        }

        #endregion Public Methods
    }
}
