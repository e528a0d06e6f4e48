namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    /// <summary>
    /// Links a portal tab to a connector by name, together with a declared species value.
    /// </summary>
    public class ServerPortalTabConnectorInfo
    {
        /// <summary>
        /// Jméno konektoru
        /// </summary>
        public string ConnectorName { get; set; }

        /// <summary>
        /// Námi deklarovaný species
        /// </summary>
        public string Species { get; set; }
    }
}
