/*
 * String constants naming the AADA enable flag and client id settings.
 */
namespace ElbeRix.Flow.Communication.DC.Installer
{
    public static class SharedWebConfigurationVariables
    {
        public const string ENABLE_AADA = "enableAADA";
        public const string AADA_CLIENT_ID = "AADAClientId";
    }
}
