using Elberix.Connector.ApiConnector.Shared;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Configuration;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using System.ComponentModel;
using System.DirectoryServices;
namespace Elberix.Connector.AD.Areas.Operations;
public partial class ActiveDirectoryOperations
{
    public partial record struct UpdateUserAccountInput (
        string UserLogonName = "",
        string LoginName = "",
        string FirstName = "",
        string MiddleName = "",
        string LastName = "",
        string DisplayName = "",
        string Title = "",
        string StreetAddress = "",
        string City = "",
        string State = "",
        string PostalCode = "",
        string Country = "",
        string HomePhone = "",
        string IpPhone = "",
        string TelephoneNumber = "",
        string MobilePhone = "",
        string Fax = "",
        string EmailAddress = "",
        string Company = "",
        string Department = "",
        string OfficeName = "",
        string ManagerName = "",
        string Description = "",
        string Notes = "",
        bool Enabled = false,
        string Container = "",
        string EmployeeID = "",
        string EmployeeNumber = "",
        string Organization = "",
        string OrganizationalUnit = "",
        string ProfilePath = "",
        string ScriptPath = "",
        string HomeDrive = "",
        string HomeDirectory = "",
        string TerminalServicesHomeDrive = "",
        string TerminalServicesHomeDirectory = "",
        string TerminalServicesProfilePath = "",
        string TerminalServicesInitialProgram = "",
        [property: DisplayName("Terminal services work directory")]
        string TerminalServicesWorkDirectory = "",
        [property: DisplayName("Reconnection action")]
        bool ReconnectionAction = false,
        [property: DisplayName("Enable remote control")]
        bool EnableRemoteControl = false,
        [property: DisplayName("Allow logon")]
        bool AllowLogon = false,
        [property: DisplayName("Broken connection action")]
        bool BrokenConnectionAction = false,
        [property: DisplayName("Connect client drives at logon")]
        bool ConnectClientDrivesAtLogon = false,
        [property: DisplayName("Connect client printers at logon")]
        bool ConnectClientPrintersAtLogon = false,
        [property: DisplayName("Default to main printer")]
        bool DefaultToMainPrinter = false,
        [property: DisplayName("Max connection time")]
        int MaxConnectionTime = 0,
        [property: DisplayName("Max disconnection time")]
        int MaxDisconnectionTime = 0,
        [property: DisplayName("Max idle time")]
        int MaxIdleTime = 0,
        [property: DisplayName("Common name")]
        string CommonName = "",
        [property: DisplayName("Account expiration date")]
        string AccountExpirationDate = "");
}
