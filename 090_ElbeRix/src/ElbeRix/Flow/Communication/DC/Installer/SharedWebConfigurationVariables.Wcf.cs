/*
 * Key names for web configuration settings: the AADA enable flag and the AADA client id.
 */
using System.ServiceModel;

namespace Elberix.Flow.Communication.DC.Installer
{
    public static class SharedWebConfigurationVariables
    {
        public const string ENABLE_AADA = "enableAADA";
        public const string AADA_CLIENT_ID = "AADAClientId";
    }
}
