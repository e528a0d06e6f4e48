/*
 * Defines how command-line arguments are classified and the process exit codes: zero means
 * success, and each failure has its own nonzero code.
 */
namespace ElbeRix.Flow.Server.Export
{
    internal enum ArgType
    {
        ValidOperation,
        InvalidOperation,
        Argument,
    }
    public enum ExitCodeEnum
    {
        Success = 0,
        InvalidArguments = 1,
        InvalidOperation = 2,
        InvalidFilename = 3,
        FileLocked = 4,
        ToFewArguments = 5,
        UnknownError = 10
    }
}
