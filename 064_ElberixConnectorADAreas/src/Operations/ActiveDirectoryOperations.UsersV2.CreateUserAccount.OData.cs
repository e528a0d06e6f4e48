using System.ComponentModel;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.ApiConnector.Shared;
using Microsoft.AspNetCore.Mvc;

namespace Elberix.Connector.AD.Areas.Operations;

public partial class ActiveDirectoryOperations
{
    [ODataContainer("UserMethods")]
    [Container("E711CA33-B267-4B29-B160-9699227F649C", ContainerType.Container)]
    [Description("Operations for managing Users")]
    [DisplayName("Users")]
    public partial class UsersV2 : ActiveDirectoryOperations
    {
        /// <summary>
        /// Creates a new user account in Active Directory.
        /// </summary>
        /// <param name="UserLogonName">User logon name.</param>
        /// <param name="LoginName">Login name.</param>
        /// <param name="FirstName">First name.</param>
        /// <param name="MiddleName">Middle name.</param>
        /// <param name="LastName">Last name.</param>
        /// <param name="DisplayName">Display name.</param>
        /// <param name="Title">Title.</param>
        /// <param name="StreetAddress">Street address.</param>
        /// <param name="City">City.</param>
        /// <param name="State">State.</param>
        /// <param name="PostalCode">Postal code.</param>
        /// <param name="Country">Country.</param>
        /// <param name="CountryCode">Country Code.</param>
        /// <param name="CountryNotation">CountryNotation.</param>
        /// <param name="HomePhone">Home phone.</param>
        /// <param name="IpPhone">Ip phone.</param>
        /// <param name="MobilePhone">Mobile phone.</param>
        /// <param name="TelephoneNumber">Telephone number.</param>
        /// <param name="Fax">Fax.</param>
        /// <param name="EmailAddress">Email Address.</param>
        /// <param name="Company">Company.</param>
        /// <param name="Department">Department.</param>
        /// <param name="OfficeName">Office name.</param>
        /// <param name="ManagerName">Manager name.</param>
        /// <param name="Description">Free text description.</param>
        /// <param name="Notes">Notes.</param>
        /// <param name="Enabled">Enabled, true or false.</param>
        /// <param name="Container">Container in which the user account will be created.</param>
        /// <param name="EmployeeID">Employee ID.</param>
        /// <param name="EmployeeNumber">Employee number.</param>
        /// <param name="Organization">Organization.</param>
        /// <param name="OrganizationalUnit">Organizational unit.</param>
        /// <param name="ProfilePath">Profile path.</param>
        /// <param name="ScriptPath">Script path.</param>
        /// <param name="HomeDrive">Home drive.</param>
        /// <param name="HomeDirectory">Home directory.</param>
        /// <param name="TerminalServicesHomeDrive">Terminal services home drive.</param>
        /// <param name="TerminalServicesHomeDirectory">Terminal services home directory.</param>
        /// <param name="TerminalServicesProfilePath">Terminal services profile path.</param>
        /// <param name="TerminalServicesInitialProgram">Terminal services initial program.</param>
        /// <param name="TerminalServicesWorkDirectory">Terminal services work directory.</param>
        /// <param name="ReconnectionAction">Reconnection action, true or false.</param>
        /// <param name="EnableRemoteControl">Enable remote control, true or false.</param>
        /// <param name="AllowLogon">Allow logon, true or false.</param>
        /// <param name="BrokenConnectionAction">Broken connection action, true or false.</param>
        /// <param name="ConnectClientDrivesAtLogon">Connect client drives at logon, true or false.</param>
        /// <param name="ConnectClientPrintersAtLogon">Connect client printers at logon, true or false.</param>
        /// <param name="DefaultToMainPrinter">Default to main printer, true or false.</param>
        /// <param name="MaxConnectionTime">Max connection time.</param>
        /// <param name="MaxDisconnectionTime">Max disconnection time.</param>
        /// <param name="MaxIdleTime">Max idle time.</param>
        /// <param name="CommonName">Common name.</param>
        /// <param name="AccountExpirationDate">Account expiration date. (Format: yyyy-MM-dd)</param>
        public record struct CreateUserAccountInput(
            [FromODataBody] string? UserLogonName,
            [FromODataBody] string? LoginName,
            [FromODataBody] string? FirstName,
            [FromODataBody] string? MiddleName,
            [FromODataBody] string? LastName,
            [FromODataBody] string? DisplayName,
            [FromODataBody] string? Title,
            [FromODataBody] string? StreetAddress,
            [FromODataBody] string? City,
            [FromODataBody] string? State,
            [FromODataBody] string? PostalCode,
            [FromODataBody] string? Country,
            [FromODataBody] string? CountryCode,
            [FromODataBody] string? CountryNotation,
            [FromODataBody] string? HomePhone,
            [FromODataBody] string? IpPhone,
            [FromODataBody] string? MobilePhone,
            [FromODataBody] string? TelephoneNumber,
            [FromODataBody] string? Fax,
            [FromODataBody] string? EmailAddress,
            [FromODataBody] string? Company,
            [FromODataBody] string? Department,
            [FromODataBody] string? OfficeName,
            [FromODataBody] string? ManagerName,
            [FromODataBody] string? Description,
            [FromODataBody] string? Notes,
            [FromODataBody] bool Enabled,
            [FromODataBody] string? Container,
            [FromODataBody] string? EmployeeID,
            [FromODataBody] string? EmployeeNumber,
            [FromODataBody] string? Organization,
            [FromODataBody] string? OrganizationalUnit,
            [FromODataBody] string? ProfilePath,
            [FromODataBody] string? ScriptPath,
            [FromODataBody] string? HomeDrive,
            [FromODataBody] string? HomeDirectory,
            [FromODataBody] string? TerminalServicesHomeDrive,
            [FromODataBody] string? TerminalServicesHomeDirectory,
            [FromODataBody] string? TerminalServicesProfilePath,
            [FromODataBody] string? TerminalServicesInitialProgram,
            [FromODataBody] string? TerminalServicesWorkDirectory,
            [FromODataBody] bool ReconnectionAction,
            [FromODataBody] bool EnableRemoteControl,
            [FromODataBody] bool AllowLogon,
            [FromODataBody] bool BrokenConnectionAction,
            [FromODataBody] bool ConnectClientDrivesAtLogon,
            [FromODataBody] bool ConnectClientPrintersAtLogon,
            [FromODataBody] bool DefaultToMainPrinter,
            [FromODataBody] int MaxConnectionTime,
            [FromODataBody] int MaxDisconnectionTime,
            [FromODataBody] int MaxIdleTime,
            [FromODataBody] string? CommonName,
            [FromODataBody] string? AccountExpirationDate);
            
        /// <summary>
        /// Every field of the input arrives in the OData request body, and nothing is checked here
        /// before it reaches User.CreateUserAccount. The description names the logon name, login
        /// name, profile path, script path and home path as mandatory, but all of them are declared
        /// nullable. Any enforcement therefore has to live behind this call. The bool and int
        /// members are non-nullable, so when the body leaves them out they bind to false and 0, not
        /// to "not set". For example, an omitted Enabled creates the account as if Enabled were
        /// false, and an omitted MaxIdleTime is passed on as 0. AccountExpirationDate is taken as a
        /// raw string in yyyy-MM-dd form rather than as a date type. A malformed value gets past
        /// binding and can only fail later, where it is parsed. The awaited lambda runs inside
        /// RunOperation, and the result is wrapped as ODataResult of UserAccountProperties. The
        /// GUID in MethodInformation identifies this method to the configurator, so it should stay
        /// fixed once published.
        /// </summary>
        [HttpPost("CreateUserAccount")]
        [ODataRoute]
        [MethodImplementationForConfigurator]
        [MethodInformation("F1E60FBE-E32F-4F68-8678-081E922F249C", DisplayName = "Create user account",
            Description = "<p>Creates a new user account in Active Directory. The mandatory input fields include user logon name (without domain specification), user login name (including domain, e.g. 'AD.CORP.EXAMPLE\\TestUser'), profile path, script path and home path.</p><br><a href='https://learning.docs.example/ActiveDirectoryOperations/1_2_0/en-US/docs/Create_user_account.htm' target='_blank'>Read more</a>.")]
        [Metadata("Return type", "Returns the new user account.")]
        public async Task<ODataResult<UserAccountProperties>> CreateUserAccount(
            CreateUserAccountInput input) => RunOperation(input, async x => await User.CreateUserAccount(x));
    }
}
