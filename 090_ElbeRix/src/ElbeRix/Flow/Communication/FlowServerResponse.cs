/*
 * Holds either a result or a server failure, and converts implicitly from each, so a method can
 * return either one directly. WhenSuccess and WhenFailure run a callback for the matching side;
 * FlowServerVoidResponse uses "ok" as its success result.
 */
using ElbeRix.Flow.Communication.Failures;
using System;

namespace ElbeRix.Flow.Communication
{
	public class FlowServerResponse<TResult>
	{
		public static implicit operator FlowServerResponse<TResult>(TResult result)
		{
			return new FlowServerResponse<TResult>(result);
		}

		public static implicit operator FlowServerResponse<TResult>(FlowServerFailure failure)
		{
			return new FlowServerResponse<TResult>(failure);
		}

		/// <summary>
		/// IsSuccess starts false, so an empty response counts as a failure with a null Failure.
		/// </summary>
		public FlowServerResponse()
		{
		}

		public FlowServerResponse(TResult result)
		{
			Result = result;
		}

		public FlowServerResponse(FlowServerFailure failure)
		{
			Failure = failure;
		}

		public TResult Result
		{
			get => result;
			// A non-null value sets IsSuccess to true and null leaves it unchanged, so the last
			// non-null assignment to Result or Failure decides the state.
			set
			{
				result = value;
				if (value != null)
				{
					IsSuccess = true;
				}
			}
		}

		public FlowServerFailure Failure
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

		/// <summary>
		/// Returns this, so r.WhenSuccess(a).WhenFailure(b) calls exactly one of a or b.
		/// </summary>
		public FlowServerResponse<TResult> WhenSuccess(Action<TResult> then)
		{
			if (IsSuccess)
			{
				then(Result);
			}
			return this;
		}

		public FlowServerResponse<TResult> WhenFailure(Action<FlowServerFailure> then)
		{
			if (IsFailure)
			{
				then(Failure);
			}
			return this;
		}

		private FlowServerFailure failure;
		private TResult result;
	}

	public class FlowServerVoidResponse : FlowServerResponse<string>
	{
	    public static FlowServerVoidResponse Okay()
		{
		    return new FlowServerVoidResponse();
		}

        public FlowServerVoidResponse(FlowServerFailure failure) : base(failure)
		{

		}

		public FlowServerVoidResponse() : base("ok")
		{
		}
	}
}
