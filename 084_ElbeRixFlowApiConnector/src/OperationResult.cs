/*
 * Connector operations report success or failure through these records. Static factories set
 * HasFailed, an error code and the exception's message, and the generic subclass adds a Results
 * payload. A failure built from an exception gets code 1000 unless a code is passed in, while a
 * success leaves ErrorCode at 0 and ErrorMessage empty. Every factory call returns a new instance,
 * so a caller can set properties on one result without affecting any other.
 */
namespace ElbeRix.Flow.ApiConnector
{
    using System;
    using System.ComponentModel;

    [Description("Record with information about whether operation failed or not.")]
    public class OperationResult
    {
        /// <summary>
        /// This is a property, not a cached field: each read builds a fresh instance, so changing
        /// one success result never leaks into another.
        /// </summary>
        public static OperationResult Success => new OperationResult { HasFailed = false };

        public static OperationResult FailedWithException(Exception ex)
        {
            // A null exception still yields a failure, with an empty message and no original
            // exception kept.
            return new OperationResult
            {
                HasFailed = true,
                ErrorCode = 1000,
                ErrorMessage = ex?.Message ?? string.Empty,
                OriginalException = ex
            };
        }

        public static OperationResult FailedWithExceptionAndErrorCode(Exception ex, int errorCode)
        {
            return new OperationResult
            {
                HasFailed = true,
                ErrorCode = errorCode,
                ErrorMessage = ex?.Message ?? string.Empty,
                OriginalException = ex
            };
        }

        [Description("Whether operation has failed or not")]
        public bool HasFailed { get; set; }

        [Description("An error code related to operation failure. Is 0 if no failure occurred")]
        public int ErrorCode { get; set; }

        [Description("A description of the failure, if any")]
        public string ErrorMessage { get; set; } = string.Empty;

        /// <summary>
        /// Being internal, the exception travels with the result inside this assembly but is not
        /// among the public members callers see.
        /// </summary>
        internal Exception OriginalException { get; set; }
    }

    [Description("Record with information about whether operation failed or not. If succesful, result of operation is stored in Results member")]
    public class OperationResult<T> : OperationResult where T : class
    {
        public static OperationResult<T> SuccessfulWithResults(T results)
        {
            return new OperationResult<T>(results) {HasFailed = false};
        }

        /// <summary>
        /// Unlike FailedWithException, this leaves ErrorCode at 0 and ErrorMessage empty, so only
        /// HasFailed marks the failure.
        /// </summary>
        public static OperationResult<T> Failed => new OperationResult<T>(null) {HasFailed = true};

        public OperationResult(T results)
        {
            this.Results = results;
        }

        [Description("Result of operation")]
        public T Results { get; }

        public static OperationResult<T> FailedWithMessageAndErrorCode(T value = null, string message = "", int errorCode = 1000)
        {
            return new OperationResult<T>(value) { HasFailed = true, ErrorMessage = message, ErrorCode = errorCode };
        }

        /// <summary>
        /// This returns OperationResult&lt;string&gt; whatever T is; when T is not string, a string
        /// first argument selects this overload instead of the T one.
        /// </summary>
        public static OperationResult<string> FailedWithMessageAndErrorCode(string value = "", string message = "", int errorCode = 1000)
        {
            return new OperationResult<string>(value) { HasFailed = true, ErrorMessage = message, ErrorCode = errorCode };
        }

        public static OperationResult<T> FailedWithException(Exception ex, T value = null)
        {
            return new OperationResult<T>(value)
            {
                HasFailed = true,
                ErrorCode = 1000,
                ErrorMessage = ex?.Message ?? string.Empty,
                OriginalException = ex
            };
        }

        public static OperationResult<string> FailedStringWithException(Exception ex)
        {
            // Results is an empty string rather than null, so callers can read it without a null
            // check.
            return new OperationResult<string>("")
            {
                HasFailed = true,
                ErrorCode = 1000,
                ErrorMessage = ex?.Message ?? string.Empty,
                OriginalException = ex
            };
        }

        public static OperationResult<T> FailedWithExceptionAndErrorCode(Exception ex, int errorCode)
        {
            // Results is always null here, and the result is generic, unlike the base-class
            // factory of the same name.
            return new OperationResult<T>(null)
            {
                HasFailed = true,
                ErrorCode = errorCode,
                ErrorMessage = ex?.Message ?? string.Empty,
                OriginalException = ex
            };
        }
    }
}
