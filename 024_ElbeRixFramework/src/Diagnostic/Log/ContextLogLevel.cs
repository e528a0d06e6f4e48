/*
 * Three context log levels with implicit values Debug 0, Info 1 and Error 2.
 */
namespace ElbeRix.Framework.Diagnostic.Log
{
    public enum ContextLogLevel
    {
        Debug,
        Info,
        Error,
    }
}
