/*
 * Declares the input record for a password change: a username plus old and new password strings.
 * The two password properties carry DisplayName labels for presentation.
 */
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using static Elberix.Connector.ApiConnector.Shared.Metadata.Model.IteratorOptions;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class UsersV2
        {
            /// <summary>
            /// This is a positional record struct, so equality compares all three strings,
            /// including both passwords.
            /// </summary>
            public record struct ChangeUserPasswordInput(
                string Username,
                [property: DisplayName("Old password")] string OldPassword,
                [property: DisplayName("New password")] string NewPassword);
        }
    }
}
