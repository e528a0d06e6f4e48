/*
 * Defines the input shapes for user operations nested in UsersV2, a class that inherits from its
 * enclosing ActiveDirectoryOperations type. The records only carry data and do no validation or
 * directory work themselves. CheckIfUserExistsByCommonNameInput declares no members here, and
 * CheckUserCredentialsInput pairs a username with a password. CreateUserAccountInput gathers the
 * account, contact, organization, profile and terminal-services fields for a new user in one
 * positional record struct. Its DisplayName attributes use the property target, so the labels land
 * on the generated properties rather than on the constructor parameters, and fields without one,
 * such as Title or City, keep their parameter name. Country, CountryCode and CountryNotation are
 * three separate strings with no link enforced between them, the account expiration date travels
 * as a string, and the connection time limits are plain ints.
 */
using System.ComponentModel;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

namespace Elberix.Connector.AD.Areas.Operations;

public partial class ActiveDirectoryOperations
{
    public partial class UsersV2 : ActiveDirectoryOperations
    {
        public partial record struct CheckIfUserExistsByCommonNameInput
        {        }

        /// <summary>
        /// Because this is a record struct, default(CheckUserCredentialsInput) is still possible
        /// and leaves both strings null, so code receiving it cannot assume the positional
        /// constructor ran.
        /// </summary>
        public record struct CheckUserCredentialsInput(string Username, string Password)
        {
            /// <summary>
            /// Declaring the property explicitly and initializing it from the parameter of the same
            /// name replaces the one the compiler would generate. It stays settable, so the value
            /// can change after construction.
            /// </summary>
            public string Username { get; set; } = Username;
            /// <summary>
            /// PasswordPropertyText(true) from System.ComponentModel flags the property as password
            /// text, which UI and metadata readers that honor it can use to mask the value. It does
            /// not encrypt or hide the string in memory.
            /// </summary>
            [PasswordPropertyText(true)]
            public string Password { get; set; } = Password;
        }
         
        public partial record struct CreateUserAccountInput(
            [property: DisplayName("User logon name")] string UserLogonName,
            [property: DisplayName("Login name")] string LoginName,
            [property: DisplayName("First name")] string FirstName,
            [property: DisplayName("Middle name")] string MiddleName,
            [property: DisplayName("Last name")] string LastName,
            [property: DisplayName("Display name")] string DisplayName,
            string Title,
            [property: DisplayName("Street address")] string StreetAddress,
            string City,
            string State,
            [property: DisplayName("Postal code")] string PostalCode,
            [property: DisplayName("Country (USA)")] string Country,
            [property: DisplayName("Country Code (ex: 840)")] string CountryCode,
            [property: DisplayName("Country Notation (ex: US)")] string CountryNotation,
            [property: DisplayName("Home phone")] string HomePhone,
            [property: DisplayName("IP phone")] string IpPhone,
            [property: DisplayName("Mobile phone")] string MobilePhone,
            [property: DisplayName("Telephone number")] string TelephoneNumber,
            string Fax,
            [property: DisplayName("Email address")] string EmailAddress,
            string Company,
            string Department,
            [property: DisplayName("Office name")] string OfficeName,
            [property: DisplayName("Manager name")] string ManagerName,
            string Description,
            string Notes,
            bool Enabled,
            string Container,
            [property: DisplayName("Employee ID")] string EmployeeID,
            [property: DisplayName("Employee number")] string EmployeeNumber,
            string Organization,
            [property: DisplayName("Organizational unit (OU)")] string OrganizationalUnit,
            [property: DisplayName("Profile path")] string ProfilePath,
            [property: DisplayName("Script path")] string ScriptPath,
            [property: DisplayName("Home drive")] string HomeDrive,
            [property: DisplayName("Home directory")] string HomeDirectory,
            [property: DisplayName("Terminal services home drive")] string TerminalServicesHomeDrive,
            [property: DisplayName("Terminal services home directory")] string TerminalServicesHomeDirectory,
            [property: DisplayName("Terminal services profile path")] string TerminalServicesProfilePath,
            [property: DisplayName("Terminal services initial program")] string TerminalServicesInitialProgram,
            [property: DisplayName("Terminal services work directory")] string TerminalServicesWorkDirectory,
            [property: DisplayName("Reconnection action")] bool ReconnectionAction,
            [property: DisplayName("Enable remote control")] bool EnableRemoteControl,
            [property: DisplayName("Allow logon")] bool AllowLogon,
            [property: DisplayName("Broken connection action")] bool BrokenConnectionAction,
            [property: DisplayName("Connect client drives at logon")] bool ConnectClientDrivesAtLogon,
            [property: DisplayName("Connect client printers at logon")] bool ConnectClientPrintersAtLogon,
            [property: DisplayName("Default to main printer")] bool DefaultToMainPrinter,
            [property: DisplayName("Max connection time")] int MaxConnectionTime,
            [property: DisplayName("Max disconnection time")] int MaxDisconnectionTime,
            [property: DisplayName("Max idle time")] int MaxIdleTime,
            [property: DisplayName("Common name")] string CommonName,
            [property: DisplayName("Account expiration date")] string AccountExpirationDate)
        {}
    }
}
