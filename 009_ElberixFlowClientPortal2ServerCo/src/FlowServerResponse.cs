/*
 * Carries the outcome of a call as either a TResult or a FlowServerFailure, with implicit
 * conversions so that either one can be returned directly as a response. A non-null Result sets
 * IsSuccess and a non-null Failure clears it, so the last non-null assignment decides. WhenSuccess
 * and WhenFailure run their callback only in the matching state and return the same instance for
 * chaining.
 */
using System;
using Elberix.Flow.Client.Portal2.Server.Communication.Failures;

namespace Elberix.Flow.Client.Portal2.Server.Communication
{
    public class FlowServerResponse<TResult>
    {
        private FlowServerFailure? failure;
        private TResult? result;

        public static implicit operator FlowServerResponse<TResult>(TResult result)
        {
            return new FlowServerResponse<TResult>(result);
        }

        public static implicit operator FlowServerResponse<TResult>(FlowServerFailure failure)
        {
            return new FlowServerResponse<TResult>(failure);
        }

        /// <summary>
        /// A response built here, or from a null result, keeps IsSuccess false. It therefore counts
        /// as a failure while Failure is null, and WhenFailure passes null to its callback.
        /// </summary>
        public FlowServerResponse()
        {
        }

        public FlowServerResponse(TResult? result)
        {
            Result = result;
        }

        public FlowServerResponse(FlowServerFailure failure)
        {
            Failure = failure;
        }

        public TResult? Result
        {
            get => result;
            set
            {
                result = value;
                if (value != null)
                {
                    IsSuccess = true;
                }
            }
        }

        public FlowServerFailure? Failure
        {
            get => failure;
            set
            {
                failure = value;
                if (value != null)
                {
                    IsSuccess = false;
                }
            }
        }

        public bool IsSuccess { get; private set; }

        public bool IsFailure => !IsSuccess;

        public FlowServerResponse<TResult> WhenSuccess(Action<TResult> then)
        {
            if (IsSuccess)
                then(Result!);

            return this;
        }

        public FlowServerResponse<TResult> WhenFailure(Action<FlowServerFailure> then)
        {
            if (IsFailure)
                then(Failure!);

            return this;
        }
    }
}
