/*
 * Exception whose message is meant for the user, plus independent flags classifying the cause and
 * optional detail and technical text that translation code fills in.
 */
using System;

namespace ElbeRix.Flow.Client
{
	public class FlowClientUserMessageException : Exception
	{
        public FlowClientUserMessageException(string message, Exception inner) : base(message, inner) {
        }

        public FlowClientUserMessageException(string message)
            : base(message) {
        }


	    /// <summary>
	    /// The flags are not exclusive; nothing here stops several being true at once.
	    /// </summary>
	    public bool IsUserError { get; set; }
        public bool IsNetworkError { get; set; }
        public bool IsServerFailureError { get; set; }

        public bool IsInactiveSittingError { get; set; }

        public bool IsInvalidSittingError { get; set; }

        public string DetailText { get; set; }
        public string TechnicalInfo { get; set; }
	}
}
