namespace ElbeRix.Portal.Services.ImportExport
{
    #region Using Directives

    using DTO.GlobalVariable;
    using DTO.ImportExport;
    using GlobalVariable;
    using NServiceKit.Text;
    using System;

    #endregion Using Directives

    /// <summary>
    /// Represents implementation of portal element import-export content for global variable.
    /// </summary>
    public class GlobalVariableImportExportImportExportContent : IPortalElementImportExportContent<PortalExportDto>
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalVariableImportExportImportExportContent"/> class.
        /// </summary>
        /// <param name="globalVariableService">The global variable service.</param>
        /// <exception cref="System.ArgumentNullException">
        /// globalVariableService
        /// </exception>
        public GlobalVariableImportExportImportExportContent(IGlobalVariableService globalVariableService)
        {
            if (globalVariableService == null)
            {
                throw new ArgumentNullException("globalVariableService");
            }
            this.globalVariableService = globalVariableService;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets type of external content
        /// </summary>
        public string Type
        {
            get
            {
                return "GlobalVariable";
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Imports specified element with its content.
        /// </summary>
        /// <param name="elementId">The element identifier.</param>
        /// <param name="data">The JSON serialized data.</param>
        public void Import(int elementId, string data)
        {
            // Null or empty data imports nothing and leaves existing global variables untouched.
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            // The JSON is read as the ImportExport DTO type, while Export writes the
            // GlobalVariable DTO type, so the two shapes must stay compatible through their JSON.
            var globalVars = JsonSerializer.DeserializeFromString<System.Collections.Generic.List<DTO.ImportExport.GlobalVariableDto>>(data);
            this.globalVariableService.Import(globalVars);
        }

        /// <summary>
        /// Exports specified element and serialize content to JSON
        /// </summary>
        /// <param name="elementId">The element identifier.</param>
        public string Export(int elementId)
        {
            // The elementId is not used; every global variable is exported.
            return JsonSerializer.SerializeToString<System.Collections.Generic.IEnumerable<DTO.GlobalVariable.GlobalVariableDto>>(this.globalVariableService.Get());
        }

        #endregion Public Methods

        #region Private Fields

        private readonly IGlobalVariableService globalVariableService;

        #endregion Private Fields
    }
}
