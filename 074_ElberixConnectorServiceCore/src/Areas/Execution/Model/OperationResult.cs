/*
 * Defines result objects that report the success or failure of an operation without throwing: a
 * failed flag, an error code and message, and internally the exception behind a failure. The
 * generic classes add a Results value, one for reference types that may be null and one for
 * structs. Each class offers static factory members that build a new instance on every call.
 * Failures built from an exception take the exception's message, or an empty string for a null
 * exception, and the code "1000" unless a code is given.
 */
using System;

namespace Elberix.Connector.Service.Core.Areas.Execution.Model
{
    public class OperationResult
    {
        public bool HasFailed { get; set; }

        public string? ErrorCode { get; set; }

        public string ErrorMessage { get; set; } = string.Empty;
        /// <summary>
        /// Internal only, so callers outside the assembly see the message and code but not the
        /// exception object.
        /// </summary>
        internal Exception? OriginalException { get; set; }

        /// <summary>
        /// An expression-bodied property, so each read returns a fresh instance; its ErrorCode
        /// stays null.
        /// </summary>
        public static OperationResult Success => new OperationResult {HasFailed = false};

        public static OperationResult FailedWithException(Exception? ex) => new OperationResult
        {
            HasFailed = true, ErrorCode = "1000", ErrorMessage = ex?.Message ?? string.Empty, OriginalException = ex
        };

        public static OperationResult FailedWithExceptionAndErrorCode(Exception? ex, string errorCode) =>
            new OperationResult
            {
                HasFailed = true, ErrorCode = errorCode, ErrorMessage = ex?.Message ?? string.Empty,
                OriginalException = ex
            };
    }


    /// <summary>
    /// Results is fixed by the constructor and can't be changed later; failures built without a
    /// value carry null.
    /// </summary>
    public class OperationResult<T> : OperationResult where T : class
    {
        public OperationResult(T? results)
        {
            Results = results;
        }

        public T? Results { get; }

        public static OperationResult<T> SuccessfulWithResults(T? results) => new OperationResult<T>(results)
            {HasFailed = false};

        /// <summary>
        /// Sets only the flag, so ErrorCode stays null and ErrorMessage stays empty.
        /// </summary>
        public static OperationResult<T> Failed => new OperationResult<T>(null) {HasFailed = true};

        public static OperationResult<T> FailedWithMessageAndErrorCode(T? value = default(T), string message = "",
            string errorCode = "1000")
            => new OperationResult<T>(value)
            {
                HasFailed = true,
                ErrorMessage = message,
                ErrorCode = errorCode
            };

        /// <summary>
        /// Returns OperationResult&lt;string&gt; whatever T is, with an empty string as the default
        /// value.
        /// </summary>
        public static OperationResult<string> FailedWithMessageAndErrorCode(string value = "", string message = "",
            string errorCode = "1000")
            => new OperationResult<string>(value)
            {
                HasFailed = true,
                ErrorMessage = message,
                ErrorCode = errorCode
            };

        public static OperationResult<T> FailedWithException(Exception? ex, T? value = default(T)) =>
            new OperationResult<T>(value)
            {
                HasFailed = true, ErrorCode = "1000", ErrorMessage = ex?.Message ?? string.Empty, OriginalException = ex
            };

        /// <summary>
        ///     This one make sure no null is returned
        /// </summary>
        public static OperationResult<string> FailedStringWithException(Exception? ex) =>
            new OperationResult<string>(string.Empty)
            {
                HasFailed = true, ErrorCode = "1000", ErrorMessage = ex?.Message ?? string.Empty, OriginalException = ex
            };

        public static OperationResult<T> FailedWithExceptionAndErrorCode(Exception? ex, string errorCode)
            => new OperationResult<T>(null)
            {
                HasFailed = true,
                ErrorCode = errorCode,
                ErrorMessage = ex?.Message ?? string.Empty,
                OriginalException = ex
            };
    }

    /// <summary>
    /// Counterpart for struct results; Results is init-only and never null.
    /// </summary>
    public class OperationResultPrimitive<T> : OperationResult where T : struct
    {
        public OperationResultPrimitive(T results)
        {
            Results = results;
        }

        public T Results { get; init; }

        public static OperationResultPrimitive<T
        > SuccessfulWithResults(T results) =>
            new OperationResultPrimitive<T>(results) {HasFailed = false};

        /// <summary>
        /// Activator.CreateInstance on a struct type gives its default value, so a failed
        /// OperationResultPrimitive&lt;int&gt; holds 0 and one for bool holds false.
        /// </summary>
        public static OperationResultPrimitive<T
        > Failed => new OperationResultPrimitive<T>((T) Activator.CreateInstance(typeof(T))!)
        {
            HasFailed = true
        };

        public static OperationResultPrimitive<T
        > FailedWithExceptionAndErrorCode(Exception? ex, string errorCode) => new OperationResultPrimitive<T>(
            (T) Activator.CreateInstance(typeof(T))!)
        {
            HasFailed = true, ErrorCode = errorCode, ErrorMessage = ex?.Message ?? string.Empty, OriginalException = ex
        };

        public static OperationResultPrimitive<T
        > FailedWithException(Exception? ex) => new OperationResultPrimitive<T>((T) Activator.CreateInstance(typeof(T))!)
        {
            HasFailed = true, ErrorCode = "1000", ErrorMessage = ex?.Message ?? string.Empty, OriginalException = ex
        };
    }
}
