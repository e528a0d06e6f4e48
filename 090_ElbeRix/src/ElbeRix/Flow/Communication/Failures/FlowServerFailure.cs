/*
 * Server failure with a reason, optional arguments and detail text, and a user-error flag.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
		public class FlowServerFailure : FlowFailure
		{
			/// <summary>
			/// Null unless a factory fills it.
			/// </summary>
			public List<string> Arguments { get; set; }
			public FlowServerFailureReason Reason { get; set; }
			public bool IsUserError { get; set; }
			public string DetailText { get; set; }
		}
}
