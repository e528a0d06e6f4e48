/*
 * Builds FlowServerFailure values for server-side error cases through static factory methods, each
 * setting one FlowServerFailureReason. Every call returns a new object. Besides Reason, some
 * factories fill DetailText with a caller-supplied message, put a single string into Arguments, or
 * set IsUserError to true. The others set Reason alone and leave the remaining properties unset.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>
    /// Все варианты ошибок на сервере
    /// </summary>
    public class ServerFailure : IFlowServerFailureCreator
    {
        /// <summary>
        /// The constructor holds no state, and the static factories use no instance data.
        /// </summary>
        public ServerFailure()
        {
        }

        /// <summary>
        /// The exception message goes into DetailText unchanged, and IsUserError stays unset.
        /// </summary>
        public static FlowServerFailure ServerCrush(string exceptionMessage)
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.ServerCrush, DetailText = exceptionMessage};
        }

        public static FlowServerFailure ServerUnavailable(string unavaiableReason)
        {
            return new FlowServerFailure
                       {Reason = FlowServerFailureReason.ServerUnavailable, DetailText = unavaiableReason};
        }

        /// <summary>
        /// The two string parameters land in different fields: connectorError becomes DetailText
        /// and connectorInfo becomes the only entry of Arguments. Because both are strings,
        /// swapping them at a call site compiles and silently fills the wrong fields.
        /// </summary>
        public static FlowServerFailure ConnectorFailure(String connectorInfo, String connectorError)
        {
            return new FlowServerFailure {Reason = FlowServerFailureReason.ConnectorError,
                                          DetailText = connectorError, Arguments = new List<String>{ connectorInfo }};
        }

        /// <summary>
        /// The user value is the only entry in Arguments, and DetailText is left unset. This is one
        /// of the four factories here that set IsUserError to true.
        /// </summary>
        public static FlowServerFailure AccessDenied(String user)
        {
            return new FlowServerFailure {Reason = FlowServerFailureReason.AccessDenied, IsUserError = true,
                Arguments = new List<String>{ user }};
        }

        /// <summary>
        /// InvalidSittingFailure and InactiveSittingFailure both set IsUserError to true but carry
        /// no DetailText or Arguments.
        /// </summary>
        public static FlowServerFailure InvalidSittingFailure()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.InvalidSitting, IsUserError = true };
        }

        public static FlowServerFailure NoFoldersExistInDatabase()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.NoFoldersInDatabase };
        }

        public static FlowServerFailure InactiveSittingFailure()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.InactiveSitting, IsUserError = true };
        }

        /// <summary>
        /// The license error text is kept as DetailText. IsUserError is not set.
        /// </summary>
        public static FlowServerFailure InvalidServerLicense(string licenseError)
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.InvalidServerLicense, DetailText = licenseError };
        }

        /// <summary>
        /// Among the execution-state failures, only this one sets IsUserError.
        /// ExecutionAlreadyFinished and NotReadyToJoin set Reason alone.
        /// </summary>
        public static FlowServerFailure ExecutionAlreadyPickedUp()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.ExecutionAlreadyPickedUp, IsUserError = true };
        }

        public static FlowServerFailure ExecutionAlreadyFinished()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.ExecutionAlreadyFinished };
        }

        public static FlowServerFailure NotReadyToJoin()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.NotReadyToJoin };
        }

        public static FlowServerFailure UnableToSaveDataModifiedBySomeoneElse()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.UnableToSaveDataModifiedBySomeoneElse };
        }

        public static FlowServerFailure InvalidAuthenticatorToken()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.InvalidAuthenticatorToken };
        }

        public static FlowServerFailure ApplicationPackageAlreadyDeleted()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.ApplicationPackageAlreadyDeleted };
        }

        public static FlowServerFailure ApplicationPackageFolderAlreadyDeleted()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.ApplicationPackageFolderAlreadyDeleted };
        }

        /// <summary>
        /// The package and workflow lookup failures from here to the end carry no DetailText or
        /// Arguments, so they do not identify which package, folder or workflow was involved.
        /// </summary>
        public static FlowServerFailure NoApplicationPackagesExist()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.NoApplicationPackagesExist };
        }

        public static FlowServerFailure NoApplicationPackageForFolderIdentifier()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.NoApplicationPackageForFolderIdentifier };
        }
        public static FlowServerFailure WorkflowDoesntExist()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.WorkflowDoesntExist };
        }
        public static FlowServerFailure ApplicationPackageDoesNotExist()
        {
            return new FlowServerFailure { Reason = FlowServerFailureReason.ApplicationPackageDoesNotExist };
        }
    }
}
