/*
 * Holds fixed keys shared across the installer: two GUIDs that identify environment-scope entries,
 * setting names for AADA and SSO, and the name of a package JSON file.
 */
using System;

namespace ElbeRix.Flow.Installer.Engine
{
    public static class Constant
    {
        public static Guid ENVIRONMENT_SCOPE_CUSTOM_PROPERTIES_KEY => new Guid("77CCCF8E-23D3-4395-8619-7D868A88EA8D");

        public static Guid ENVIRONMENT_SCOPE_ROLE_TREES_KEY => new Guid("0e4c7c84-1425-4e24-a336-6397ecb8ff90");

        public const string ENABLE_AADA = "enableAADA";

        public const string AADA_CLIENT_ID = "AADAClientId";

        public const string SSO_COMMON_SECRET = "ssoCommonSecret";
        
        public const string SERVER_APPLICATION_PACKAGE_FILE_JSON = "ServerApplicationPackageFile.json";
    }
}
