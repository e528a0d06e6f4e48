/*
 * Declares the input record for an operation that takes a username and an enable flag.
 */
namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class UsersV2
        {
            public record struct ActivateUserAccountInput(string Username, bool Enable);
        }
    }
}
