/*
 * Holds two compile-time string constants: a JSON file name and a failure-response header string.
 */
namespace ElbeRix.Flow.Communication
{
    public static class Const
    {
        public const string SERVER_APPLICATION_PACKAGE_FILE_JSON = "ServerApplicationPackageFile.json";

        public const string FAILURE_RESPONSE_HEADER = "8396AFEF-958A-4087-859E-6A6E2F0D4209";
    }
}
