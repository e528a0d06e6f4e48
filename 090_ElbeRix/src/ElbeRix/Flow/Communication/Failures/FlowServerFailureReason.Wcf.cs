/*
 * Reasons the server gives for a failed call. Blank lines group them into server availability,
 * login and credential checks, connectors, executions, version handling, version sources, user and
 * token checks, devices, theme rules and application packages, with two credential reasons at the
 * end.
 */
namespace Elberix.Flow.Communication.Failures
{
    public enum FlowServerFailureReason
    {
        /// <summary>
        /// Values are implicit and follow declaration order, so inserting a member mid-list shifts
        /// the number of every later member; any stored or numerically sent values would then
        /// change meaning.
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

        /// <summary>
        /// Failures from theme operations, such as deleting the default or active theme.
        /// </summary>
        UnableToDeleteDefaultTheme,
        UnableToDeleteActiveTheme,
        UnableToChangeDefaultTheme,
        UnableToActivateTheme,

        //ApplicationPackageFailureReason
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

        InvalidCommonSecret,
        AccountLockedOut
    }
}
