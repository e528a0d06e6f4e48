namespace ElbeRix.Flow.Communication.Failures
{
    /// <summary>
    /// Reasons for a failure reported by the server
    /// </summary>
    public enum FlowServerFailureReason
    {
        /// <summary>
        /// Values come from declaration order and are shared by client and server; add reasons only
        /// at the end so both sides read the same number.
        /// </summary>
        ServerCrush,
        ServerUnavailable,
        InvalidUserNameOrPassword,
        AccessDenied,
        InactiveSitting,
        InvalidSitting,
        InvalidServerLicense,
        InvalidExternalCredentials,
        ConnectorError,
        ExecutionAlreadyPickedUp,
        ExecutionAlreadyFinished,
        NotReadyToJoin,
        NotCommittedVersionAlreadyExist,
        UnableToWorkWithOtherUserVersion,
        UnableToModifyCommittedVersion,
        UnableToWorkWithTakenVersion,
        EmptyVersionSource,
        UnableToFindVersionSource,
        InvalidStateForVersionSource,
        EmptyFlowPassword,
        UserNotActive,
        UnableToSaveDataModifiedBySomeoneElse,
        InvalidAuthenticatorToken,
        InvalidClientType,
        InvalidProcessIdSettings,
        InvalidProcessIdTemplate,
        DeviceNotYetApproved,
        DeviceBlocked,
        UnableToDeleteDefaultTheme,
        UnableToDeleteActiveTheme,
        UnableToChangeDefaultTheme,
        UnableToActivateTheme,
        ApplicationPackageAlreadyDeleted,
        ApplicationPackageFolderAlreadyDeleted,
        NoApplicationPackagesExist,
        NoApplicationPackageForFolderIdentifier,
        WorkflowDoesntExist,
        ApplicationPackageDoesNotExist,
        WrongApplicationPackageUnlockKey,
        NoFoldersExistInDatabase,
        UnpublishedWorkflows,
        ApplicationPackageFolderIsLocked,
        /// <summary>
        /// Returned when pre-authenticated login is given a common secret that does not match.
        /// </summary>
        InvalidCommonSecret,
        AccountLockedOut,
        ConcurrentSessionLimitReached,
        BasicAuthenticationRequired,
        ExternalExchangeFailure,
        ConnectorExternalAuthenticationFailure,
        ProcessNotFound,
        FileNotFound,
        /// <summary>
        /// New reasons go after it.
        /// </summary>
        AccessDeniedDueToNetworkRestrictions,
        /// <summary>
        /// The detail text is meant for the user and is shown as it is.
        /// </summary>
        UserServerText,
        /// <summary>
        /// The detail text, when not empty, is shown instead of the translated reason.
        /// </summary>
        DetailText,
        UnhandledExceptionOnServer = ServerCrush,
        OfflineThief = 54
    }
}
