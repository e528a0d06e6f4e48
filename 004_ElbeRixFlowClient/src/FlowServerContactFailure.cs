/*
 * Wraps a failed attempt to reach the flow server as one immutable value: a reason code plus the
 * cause that produced it. The private constructor leaves the three static factories as the only
 * way to build one. Each factory passes its argument into exactly one of the three cause
 * properties and leaves the other two null.
 */
using System;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Failures;

namespace ElbeRix.Flow.Client
{
    public class FlowServerContactFailure
    {
        /// <summary>
        /// Callers branch on this value to know which property to read. NetworkFailure goes with
        /// TransportException, ServerFailure and BasicAuthenticationRequired go with ServerFailure,
        /// and Other goes with OtherException.
        /// </summary>
        public enum ContactFailureReason
        {
            // Reachability problem
            NetworkFailure,
            // there was an error contacting the server
            ServerFailure,
            // this is for future extensibility
            Other,
            // Authentication
            BasicAuthenticationRequired,
        }

        private FlowServerContactFailure(ContactFailureReason reason, TransportException transportException, FlowServerFailure serverFailure,
            Exception otherFailure)
        {
            Reason = reason;
            TransportException = transportException;
            ServerFailure = serverFailure;
            OtherException = otherFailure;
        }

        public static FlowServerContactFailure FromTransportException(TransportException ex)
        {
            return new FlowServerContactFailure(ContactFailureReason.NetworkFailure, ex, null, null);
        }

        public static FlowServerContactFailure FromServerFailure(FlowServerFailure failure)
        {
            // Only the basic-authentication server reason gets its own contact reason. Every other
            // server reason, for example ProcessNotFound, becomes ServerFailure, and the full
            // failure stays available in ServerFailure.
            if (failure.Reason == FlowServerFailureReason.BasicAuthenticationRequired)
            {
                return new FlowServerContactFailure(ContactFailureReason.BasicAuthenticationRequired, null, failure, null);
            }

            return new FlowServerContactFailure(ContactFailureReason.ServerFailure, null, failure, null);
        }

        public static FlowServerContactFailure FromException(Exception ex)
        {
            return new FlowServerContactFailure(ContactFailureReason.Other, null, null, ex);
        }

        public ContactFailureReason Reason { get; private set; }

        public TransportException TransportException { get; private set; }

        public FlowServerFailure ServerFailure { get; private set; }

        public Exception OtherException { get; private set; }
    }
}
