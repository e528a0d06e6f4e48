using System;
using System.ComponentModel;

namespace ElbeRix.Flow.ApiConnector
{
	/// <summary>
	/// Implements an OperationResult for primitives.
	/// </summary>
	public class OperationResultPrimitive<T> : OperationResult where T : struct
	{
		/// <summary>
		/// Returns a successful OperationResult with the supplied Results.
		/// </summary>
		public static OperationResultPrimitive<T> SuccessfulWithResults(T results)
		{
			return new OperationResultPrimitive<T>(results)
			{
				HasFailed = false
			};
		}
		/// <summary>
		/// Returns a failed OperationResult.
		/// </summary>
		public static OperationResultPrimitive<T> Failed
		{
			get
			{
				// Activator.CreateInstance on a struct type yields its default value, e.g. 0 for
				// int or false for bool, so a failed result still has a Results value. Each read
				// builds a new instance.
				return new OperationResultPrimitive<T>((T)Activator.CreateInstance(typeof(T)))
				{
					HasFailed = true,
				};
			}
		}
		/// <summary>
		/// Returns a failed OperationResult created from an exception and an errorcode.
		/// </summary>
		public static OperationResultPrimitive<T> FailedWithExceptionAndErrorCode(Exception ex, int errorCode)
		{
			return new OperationResultPrimitive<T>((T)Activator.CreateInstance(typeof(T)))
				   {
					   HasFailed = true,
					   ErrorCode = errorCode,
					   ErrorMessage = ex?.Message ?? string.Empty,
					   OriginalException = ex
				   };
		}
		/// <summary>
		/// Returns a failed OperationResult created from an exception.
		/// </summary>
		public static OperationResultPrimitive<T> FailedWithException(Exception ex)
		{
			// Without a supplied code the error code is fixed at 1000. ErrorMessage falls back to
			// an empty string when ex is null.
			return new OperationResultPrimitive<T>((T)Activator.CreateInstance(typeof(T)))
				   {
					   HasFailed = true,
					   ErrorCode = 1000,
					   ErrorMessage = ex?.Message ?? string.Empty,
					   OriginalException = ex
				   };
		}
		/// <summary>
		/// Constructs a new OperationResultPrimitive with the supplied results.
		/// </summary>
		public OperationResultPrimitive(T results)
		{
			Results = results;
		}
		/// <summary>
		/// Gets the result of the operation.
		/// </summary>
		[Description("Result of operation")]
		public T Results { get; }
	}
}
