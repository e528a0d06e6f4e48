using System;

namespace ElbeRix.Flow.ApiConnector.Compiler
{
    public class ConnectorGenerationParameters
    {
        #region Properties

        /// <summary>
        /// Gets or sets the namespace used to generate the assembly.
        /// </summary>        
        public string Namespace { get; set; }

        /// <summary>
        /// Callers pass this to the assembly info source and the assembly file name.
        /// </summary>
        public Version Version { get; set; }

        #endregion
    }
}
