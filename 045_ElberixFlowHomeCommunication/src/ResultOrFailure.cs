/*
 * Holds either a result or a failure, and IsSuccess records which one. The Result and Failure
 * setters change IsSuccess only when given a non-null value, so the last non-null assignment
 * decides. WhenSuccess and WhenFailure run a callback for the matching side and return the same
 * object, so calls can be chained.
 */
using System;

namespace Elberix.Flow.Home.Communication
{
    public class ResultOrFailure<TResult, TFailure>
    {
        public static implicit operator ResultOrFailure<TResult, TFailure>(TResult result)
        {
            return new ResultOrFailure<TResult, TFailure>(result);
        }

        public static implicit operator ResultOrFailure<TResult, TFailure>(TFailure failure)
        {
            return new ResultOrFailure<TResult, TFailure>(failure);
        }

        private TResult result;
        private TFailure failure;

        public ResultOrFailure()
        {
        }

        public ResultOrFailure(TResult result)
        {
            // A null result would leave IsSuccess false with no failure set; for a value-type
            // TResult this check never throws.
            if (result == null) throw new ArgumentNullException(nameof(result));
            Result = result;
        }

        public ResultOrFailure(TFailure failure)
        {
            if (failure == null) throw new ArgumentNullException(nameof(failure));
            Failure = failure;
        }

        public TResult Result
        {
            get => result;
            set
            {
                result = value;
                // Assigning null keeps the earlier IsSuccess. For example, setting Result to "x"
                // and then Failure to f gives IsSuccess false, while Result still reads "x".
                if (value != null) IsSuccess = true;
            }
        }

        public TFailure Failure
        {
            get => failure;
            set
            {
                failure = value;
                if (value != null) IsSuccess = false;
            }
        }

        /// <summary>
        /// Starts false, so an instance made with the parameterless constructor counts as a failure
        /// with a null Failure.
        /// </summary>
        public bool IsSuccess { get; private set; }

        public bool IsFailure => !IsSuccess;

        /// <summary>
        /// On a chain such as WhenSuccess(a).WhenFailure(b), exactly one of a and b runs.
        /// </summary>
        public ResultOrFailure<TResult, TFailure> WhenSuccess(Action<TResult> then)
        {
            if (IsSuccess) then(Result);
            return this;
        }

        public ResultOrFailure<TResult, TFailure> WhenFailure(Action<TFailure> then)
        {
            if (IsFailure) then(Failure);
            return this;
        }
    }
}
