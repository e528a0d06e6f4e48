/*
 * User categories, numbered from FullUser (0) through PublicUser (5).
 */
namespace ElbeRix.Flow.Communication.DC {
	public enum SharedUserType
	{
		FullUser,
		WorkflowUser,
		MachineUser,
		TransactionUser,
		PortalUser,
		PublicUser
	}
}
