using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Elberix.Connector.AD.Areas.Operations;

/// <summary>
/// Methods for managing AD
/// </summary>
public partial class ActiveDirectoryOperations
{
    /// <summary>
    /// Operations for userData
    /// </summary>
    public partial class UsersV2 : ActiveDirectoryOperations
    {
        /// <summary>
        /// Input structure for retrieving the groups of a user account
        /// </summary>
        public partial record struct RetrieveGroupsForUserAccountInput;

        /// <summary>
        /// Structure for retrieving an existing user.
        /// </summary>
        public record struct UserExistsInput(string Username)
        {
            /// <summary>
            /// ObjectSid
            /// </summary>
            /// <remarks>
            /// <see href="https://learn.microsoft.com/en-us/windows/win32/adschema/a-objectsid">ObjectSid</see> from MS Learn
            /// </remarks>
            public string Username { get; set; } = Username;
        }

        /// <summary>
        /// Structure for getting info about an existing user.
        /// </summary>
        public record struct UserExistsExtInput(string Username)
        {
            /// <summary>
            /// sAMAccountName
            /// </summary>
            /// <remarks>
            /// <see href="https://learn.microsoft.com/en-us/windows/win32/adschema/a-samaccountname">sAMAccountName</see>
            /// </remarks>
            public string Username { get; set; } = Username;
        }

        /// <summary>
        /// Represents the input data required to rename a user in Active Directory.
        /// </summary>
        public record struct UserRenameInput(string Username, string NewUserName)
        {
            /// <summary>
            /// sAMAccountName of the user to be renamed
            /// </summary>
            public string Username { get; set; } = Username;

            /// <summary>
            /// New userName of the user to be renamed
            /// </summary>
            [DisplayName("New username")]
            public string NewUserName { get; set; } = NewUserName;
        }

        /// <summary>
        /// Represents a User To be moved from one location to another in AD
        /// </summary>
        public record struct MoveUserInput(string Username, string NewLocationDn)
        {
            /// <summary>
            /// sAMAccountName of the user to be moved
            /// </summary>
            [DisplayName("Username (sAMAccountName)")]
            public string Username { get; set; } = Username;

            /// <summary>
            /// New location of the user to be moved
            /// </summary>
            [DisplayName("New location (distinguishedName)")]
            public string NewLocationDn { get; set; } = NewLocationDn;
        }
    }
}
