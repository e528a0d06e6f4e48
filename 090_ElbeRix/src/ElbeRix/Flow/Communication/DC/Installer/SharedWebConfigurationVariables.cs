namespace ElbeRix.Flow.Communication.DC.Installer
{
    /// <summary>
    /// Web configuration variables shared among the components
    /// </summary>
    public static class SharedWebConfigurationVariables
    {
        /// <summary>
        /// KEY for turning azure active directory authentication flow on or off
        /// </summary>
        public const string ENABLE_AADA = "enableAADA";
        /// <summary>
        /// KEY for client identifier used on azure active directory apllication
        /// </summary>
        public const string AADA_CLIENT_ID = "AADAClientId";
    }
}
