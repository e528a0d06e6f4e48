/*
 * Uses C# extension blocks to add static failure factories to the operation result types and an
 * ErrorCode alias to OData errors. Each factory marks the result failed, sets error code 1000 and
 * turns a null message into an empty string.
 */
using Microsoft.OData;

namespace Elberix.Connector.Service.Core.Areas.Execution.Model;

/// <summary>
/// The failed results the connector services' operations return with a message of their own, and the
/// ErrorCode name the OData actions give an <see cref="ODataError"/>'s code.
/// </summary>
public static class OperationResultFactories
{
    extension(OperationResult)
    {
        public static OperationResult FailedWithErrorMessage(string message) =>
            new() { HasFailed = true, ErrorCode = "1000", ErrorMessage = message ?? string.Empty };
    }

}

public static class OperationResultOfTFactories
{
    extension<T>(OperationResult<T>) where T : class
    {
        public static OperationResult<T> FailedWithErrorMessage(string message, T results = null) =>
            new(results) { HasFailed = true, ErrorCode = "1000", ErrorMessage = message ?? string.Empty };
    }

}

public static class OperationResultOfStringFactories
{
    extension(OperationResult<string>)
    {
        // Its own name keeps it apart from the generic factory, which also applies to string; this
        // one gives an empty string as the result instead of null.
        public static OperationResult<string> FailedStringWithErrorMessage(string message) =>
            new(string.Empty) { HasFailed = true, ErrorCode = "1000", ErrorMessage = message ?? string.Empty };
    }

}

public static class OperationResultPrimitiveFactories
{
    extension<TValue>(OperationResultPrimitive<TValue>) where TValue : struct
    {
        // The value is default(TValue), for example 0 for int or false for bool.
        public static OperationResultPrimitive<TValue> FailedWithErrorMessage(string message) =>
            new(default) { HasFailed = true, ErrorCode = "1000", ErrorMessage = message ?? string.Empty };
    }

}

public static class ODataErrorCodes
{
    extension(ODataError error)
    {
        // Reads and writes Code itself, so both names see the same value.
        public string ErrorCode { get => error.Code; set => error.Code = value; }
    }

    extension(ODataErrorDetail detail)
    {
        public string ErrorCode { get => detail.Code; set => detail.Code = value; }
    }
}
