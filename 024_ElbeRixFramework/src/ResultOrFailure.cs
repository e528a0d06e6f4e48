/*
 * Holds either a success value or a failure value, and IsSuccess tells which one counts. The
 * constructors and implicit conversions reject null, while the property setters flip IsSuccess
 * only for non-null values, so the last non-null assignment decides the state. WhenSuccess and
 * WhenFailure run side effects and return the same instance for chaining. MapResult and
 * BindResult, and their async forms, pass a failure through unchanged and call the supplied
 * function only on success.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Framework
{
    /// <summary>
    /// Discriminated union type to duck-punch the lack of union types in C#
    /// </summary>
    public class ResultOrFailure<TResult, TFailure>
    {
        /// <summary>
        /// Lets a method declared to return this type simply return a TResult, and a null result
        /// throws through the constructor.
        /// </summary>
        public static implicit operator ResultOrFailure<TResult, TFailure>(TResult result)
        {
            return new ResultOrFailure<TResult, TFailure>(result);
        }

        public static implicit operator ResultOrFailure<TResult, TFailure>(TFailure failure)
        {
            return new ResultOrFailure<TResult, TFailure>(failure);
        }

        /// <summary>
        /// Leaves both values at their defaults and IsSuccess false, so a fresh instance reads as a
        /// failure until Result is set to a non-null value.
        /// </summary>
        public ResultOrFailure()
        {
        }

        public ResultOrFailure(TResult result)
        {
            if (result == null) {
                throw new ArgumentNullException("result");
            }

            Result = result;
        }

        public ResultOrFailure(TFailure failure)
        {
            if (failure == null) {
                throw new ArgumentNullException("failure");
            }

            Failure = failure;
        }

        private TResult result;

        public TResult Result
        {
            get { return result; }
            set {
                result = value;
                // A null assignment stores null but leaves IsSuccess unchanged: after setting
                // Failure, assigning Result = null still reports a failure.
                if (value != null) {
                    IsSuccess = true;
                }
            }
        }

        private TFailure failure;

        public TFailure Failure
        {
            get { return failure; }
            set {
                failure = value;
                if (value != null) {
                    IsSuccess = false;
                }
            }
        }

        public bool IsSuccess { get; private set; }

        public bool IsFailure => !IsSuccess;

        public ResultOrFailure<TResult, TFailure> WhenSuccess(Action<TResult> then)
        {
            if (IsSuccess) {
                then(Result);
            }
            return this;
        }

        public ResultOrFailure<TResult, TFailure> WhenFailure(Action<TFailure> then)
        {
            if (IsFailure) {
                then(Failure);
            }
            return this;
        }

        public ResultOrFailure<TNewResult, TFailure> MapResult<TNewResult>(Func<TResult, TNewResult> mapping)
        {
            // The failure is rewrapped under the new result type and mapping is never invoked, so
            // a failure "x" mapped from int to string stays failure "x".
            if (!IsSuccess) {
                return new ResultOrFailure<TNewResult, TFailure>(failure);
            }
            // If mapping returns null, the constructor throws ArgumentNullException instead of
            // producing a null success.
            return new ResultOrFailure<TNewResult, TFailure>(mapping(result));
        }

        public async Task<ResultOrFailure<TNewResult, TFailure>> MapResultAsync<TNewResult>(Func<TResult, Task<TNewResult>> mapping)
        {
            if (!IsSuccess) {
                return new ResultOrFailure<TNewResult, TFailure>(failure);
            }
            return new ResultOrFailure<TNewResult, TFailure>(await mapping(result));
        }

        public ResultOrFailure<TNewResult, TFailure> BindResult<TNewResult>(Func<TResult, ResultOrFailure<TNewResult, TFailure>> binder)
        {
            if (!IsSuccess) {
                return new ResultOrFailure<TNewResult, TFailure>(failure);
            }
            return binder(result);
        }

        /// <summary>
        /// This method is not async: a failure comes back as an already completed task, and on
        /// success the binder's own task is returned directly.
        /// </summary>
        public Task<ResultOrFailure<TNewResult, TFailure>> BindResultAsync<TNewResult>(Func<TResult, Task<ResultOrFailure<TNewResult, TFailure>>> binder)
        {
            if (!IsSuccess) {
                return Task.FromResult(new ResultOrFailure<TNewResult, TFailure>(failure));
            }
            return binder(result);
        }

        /// <summary>
        /// Returns true on success, with outResult filled and outFailure set to default, and does
        /// the reverse on failure, so callers can branch and unpack in one call.
        /// </summary>
        public bool IsResult(out TFailure outFailure, out TResult outResult)
        {
            if (IsFailure) {
                outFailure = Failure;
                outResult = default(TResult);
                return false;
            }
            else {
                outResult = Result;
                outFailure = default(TFailure);
                return true;
            }
        }
    }
}
