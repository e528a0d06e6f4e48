/*
 * User kinds, seven in all; FullUser is the zero value and so the default.
 */
namespace Elberix.Flow.Communication.DC
{
    public enum SharedUserType
    {
        FullUser,
        WorkflowUser,
        MachineUser,
        TransactionUser,
        PortalUser,
        PublicUser,
        AppUser
    }
}
