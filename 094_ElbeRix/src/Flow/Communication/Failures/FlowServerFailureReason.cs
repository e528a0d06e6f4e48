/*
 * Reasons a server call can fail. They cover server availability, login and sitting checks,
 * licensing and connectors, execution pickup and joining, version conflicts, device approval,
 * themes, and application packages and folders.
 */
namespace ElbeRix.Flow.Communication.Failures
{
	public enum FlowServerFailureReason
	{
		/// <summary>
		/// Values are implicit from 0 in declaration order, so a member added anywhere but the end
		/// changes the number of every later one.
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
		NoFoldersInDatabase
	}
}
