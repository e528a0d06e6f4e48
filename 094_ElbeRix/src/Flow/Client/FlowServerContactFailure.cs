/*
 * Wraps a single failure that occurred while contacting the server, classified as a network
 * failure, a server failure, or something else. Instances are created only through the three
 * static factories. Each factory sets Reason and exactly one matching cause field, and leaves the
 * other two null. Callers read the properties but cannot change them, because the setters are
 * private.
 */
using System;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// Holds information about failure when contacting to the server
    /// </summary>
    public class FlowServerContactFailure
    {
        /// <summary>
        /// Tells callers which cause property is filled: NetworkFailure pairs with
        /// TransportException, ServerFailure with ServerFailure, and Other with OtherException.
        /// </summary>
        public enum ContactFailureReason
        {
            NetworkFailure,
            ServerFailure,
            Other
        }

        private ContactFailureReason reason;
        private TransportException transportException;
        private FlowServerFailure serverFailure;
        private Exception otherException;

        /// <summary>
        /// Private, so the factories below are the only way to build an instance, which keeps the
        /// reason matched to its cause.
        /// </summary>
        private FlowServerContactFailure(ContactFailureReason reason, TransportException transportException, FlowServerFailure serverFailure, Exception otherFailure)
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
            return new FlowServerContactFailure(ContactFailureReason.ServerFailure, null, failure, null);
        }

        /// <summary>
        /// No type check is made here, so a TransportException passed to this factory is still
        /// reported as Other rather than NetworkFailure.
        /// </summary>
        public static FlowServerContactFailure FromException(Exception ex)
        {
            return new FlowServerContactFailure(ContactFailureReason.Other, null, null, ex);
        }

        public ContactFailureReason Reason
        {
            get
            {
                return reason;
            }

            private set
            {
                reason = value;
            }
        }

        public TransportException TransportException
        {
            get
            {
                return transportException;
            }

            private set
            {
                transportException = value;
            }
        }

        public FlowServerFailure ServerFailure
        {
            get
            {
                return serverFailure;
            }

            private set
            {
                serverFailure = value;
            }
        }

        public Exception OtherException
        {
            get
            {
                return otherException;
            }

            private set
            {
                otherException = value;
            }
        }
    }
}
