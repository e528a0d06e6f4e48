/*
 * Holds either a result or a failure and tracks which through IsSuccess. Both constructors reject
 * null, and the setters change IsSuccess only when given a non-null value. WhenSuccess and
 * WhenFailure run a callback for the matching state and return the same instance, so calls can be
 * chained.
 */
using System;

namespace Elberix.FlowHome.Flow.Contract.Communication
{
    public class ResultOrFailure<TResult, TFailure>
    {
        private TResult result;

        private TFailure failure;

        public static implicit operator ResultOrFailure<TResult, TFailure>(TResult result) => new ResultOrFailure<TResult, TFailure>(result);

        public static implicit operator ResultOrFailure<TResult, TFailure>(TFailure failure) => new ResultOrFailure<TResult, TFailure>(failure);

        public ResultOrFailure() { }

        public ResultOrFailure(TResult result)
        {
            // For a non-nullable value type TResult this test is always false, so for example 0
            // for int is accepted and counts as a success.
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            Result = result;
        }

        public ResultOrFailure(TFailure failure)
        {
            if (failure == null)
            {
                throw new ArgumentNullException(nameof(failure));
            }

            Failure = failure;
        }

        public TResult Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
                // A null value is stored but leaves IsSuccess unchanged; on a default-constructed
                // instance IsSuccess starts false, so with neither side set the object reports
                // failure with a null Failure.
                if (value != null)
                {
                    IsSuccess = true;
                }
            }
        }

        public TFailure Failure
        {
            get
            {
                return failure;
            }
            set
            {
                failure = value;
                // If both sides are set, the last non-null assignment decides IsSuccess, while the
                // other field keeps its old value.
                if (value != null)
                {
                    IsSuccess = false;
                }
            }
        }

        public bool IsSuccess { get; private set; }

        public bool IsFailure => !IsSuccess;

        public ResultOrFailure<TResult, TFailure> WhenSuccess(Action<TResult> then)
        {
            if (IsSuccess)
            {
                then(Result);
            }

            return this;
        }

        public ResultOrFailure<TResult, TFailure> WhenFailure(Action<TFailure> then)
        {
            if (IsFailure)
            {
                then(Failure);
            }

            return this;
        }
    }
}
