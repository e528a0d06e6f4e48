using System;

namespace ElbeRix.Framework
{
    /// <summary>
    /// Результат транспортировки сообщения. Содержит либо результат, либо причину ошибки на сервере
    /// </summary>
    public class ResultOrFailure <TResult, TFailure>
    {
        /// <summary>
        /// These implicit conversions let a method return either a bare result or a bare failure,
        /// and both reject null through the constructors.
        /// </summary>
        public static implicit operator ResultOrFailure<TResult, TFailure>(TResult result)
        {
            return new ResultOrFailure<TResult, TFailure>(result);
        }

        /// <summary>
        /// If TResult and TFailure are the same type, the two conversions become ambiguous, and a
        /// call that uses them will not compile.
        /// </summary>
        public static implicit operator ResultOrFailure<TResult, TFailure>(TFailure failure)
        {
            return new ResultOrFailure<TResult, TFailure>(failure);
        }

        /// <summary>
        /// With the parameterless constructor, IsSuccess starts false, so the instance counts as a
        /// failure even though Failure is null.
        /// </summary>
        public ResultOrFailure()
        {
        }

        /// <summary>
        /// Успешный результат транспортировки
        /// </summary>
        public ResultOrFailure(TResult result)
        {
            // Null is rejected here because IsSuccess could never become true for a null result.
            if (result == null) throw new ArgumentNullException("result");
            Result = result;
        }

        /// <summary>
        /// Ошибка транспортировки
        /// </summary>
        public ResultOrFailure(TFailure failure)
        {
            if (failure == null) throw new ArgumentNullException("failure");
            Failure = failure;
        }

        /// <summary>
        /// Результат транспортировки, если транспортировка была успешной.
        /// </summary>
        /// <remarks>
        /// При попытке установить этот результат, IsSuccess автоматически становится равным true;
        /// </remarks>
        public TResult Result
        {
            get => result;
            // Setting null only clears the stored value and keeps IsSuccess as it was, so a
            // success whose Result is set to null still reports success with a null Result.
            set
            {
                result = value;
                if (value != null) IsSuccess = true;
            }
        }
        private TResult result;

        /// <summary>
        /// Ошибка транспортировки, если транспортировалась была не успешна.
        /// </summary>
        /// <remarks>
        /// При попытке установить эту ошибку, IsSuccess автоматически становится равным false;
        /// </remarks>
        public TFailure Failure
        {
            get => failure;
            // The last non-null assignment to either property decides IsSuccess, and the other
            // value is not cleared; for example, setting Result and then Failure gives IsFailure
            // with both values present.
            set
            {
                failure = value;
                if (value != null) IsSuccess = false;
            }
        }
        private TFailure failure;

        public bool IsSuccess { get; private set; }
        public bool IsFailure => !IsSuccess;

        /// <summary>
        /// This returns the same instance so that WhenSuccess and WhenFailure can be chained, and
        /// exactly one of the two handlers runs.
        /// </summary>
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
