using System.ComponentModel;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;

namespace Elberix.Connector.AD.Areas.Operations;

/// <summary>
/// Implements the methods factory
/// </summary>
[DisplayName("ActiveDirectoryMethods")]
[Container("5AFA768D-BF22-4A5F-933D-B36ABBA777E3")]
public partial class ActiveDirectoryOperations
{
    /// <summary>
    /// Represents a user account.
    /// </summary>
    /// <remarks>
    /// This structure encapsulates all the necessary properties and attributes
    /// associated with a user in an Active Directory environment.
    /// </remarks>
    public partial record struct UpdateUserAccountInput
    {
        /// <summary>
        /// Initializes a new user account structure with all its values.
        /// </summary>
        public UpdateUserAccountInput(string UserLogonName, string LoginName, string FirstName, string MiddleName, string LastName, string DisplayName, string Title, string StreetAddress, string City, string State, string PostalCode, string Country, string HomePhone, string IpPhone, string TelephoneNumber, string MobilePhone, string Fax, string EmailAddress, string Company, string Department, string OfficeName, string ManagerName, string Description, string Notes, bool Enabled, string Container, string EmployeeID, string EmployeeNumber, string Organization, string OrganizationalUnit, string ProfilePath, string ScriptPath, string HomeDrive, string HomeDirectory, string TerminalServicesHomeDrive, string TerminalServicesHomeDirectory, string TerminalServicesProfilePath, string TerminalServicesInitialProgram, string TerminalServicesWorkDirectory, bool ReconnectionAction, bool EnableRemoteControl, bool AllowLogon, bool BrokenConnectionAction, bool ConnectClientDrivesAtLogon, bool ConnectClientPrintersAtLogon, bool DefaultToMainPrinter, int MaxConnectionTime, int MaxDisconnectionTime, int MaxIdleTime, string CommonName, string AccountExpirationDate)
        {
            // The parameters have the same names as the properties, so the this. prefix is what
            // makes each line set the property. Without it, the parameter would be assigned to
            // itself and the property would keep its default value.
            this.UserLogonName = UserLogonName;
            // Values are stored exactly as passed. Nothing here checks for null, empty or
            // whitespace strings, so those reach the properties unchanged.
            this.LoginName = LoginName;
            this.FirstName = FirstName;
            this.MiddleName = MiddleName;
            this.LastName = LastName;
            this.DisplayName = DisplayName;
            this.Title = Title;
            this.StreetAddress = StreetAddress;
            this.City = City;
            this.State = State;
            this.PostalCode = PostalCode;
            this.Country = Country;
            this.HomePhone = HomePhone;
            this.IpPhone = IpPhone;
            this.TelephoneNumber = TelephoneNumber;
            this.MobilePhone = MobilePhone;
            this.Fax = Fax;
            this.EmailAddress = EmailAddress;
            this.Company = Company;
            this.Department = Department;
            this.OfficeName = OfficeName;
            this.ManagerName = ManagerName;
            this.Description = Description;
            this.Notes = Notes;
            // Enabled is a plain bool, so a caller cannot leave it out. A missing value and an
            // explicit false both arrive here as false.
            this.Enabled = Enabled;
            // Container and OrganizationalUnit are two separate strings. Neither is derived from
            // the other here, and both are kept verbatim.
            this.Container = Container;
            this.EmployeeID = EmployeeID;
            this.EmployeeNumber = EmployeeNumber;
            this.Organization = Organization;
            this.OrganizationalUnit = OrganizationalUnit;
            this.ProfilePath = ProfilePath;
            this.ScriptPath = ScriptPath;
            this.HomeDrive = HomeDrive;
            this.HomeDirectory = HomeDirectory;
            this.TerminalServicesHomeDrive = TerminalServicesHomeDrive;
            this.TerminalServicesHomeDirectory = TerminalServicesHomeDirectory;
            this.TerminalServicesProfilePath = TerminalServicesProfilePath;
            this.TerminalServicesInitialProgram = TerminalServicesInitialProgram;
            this.TerminalServicesWorkDirectory = TerminalServicesWorkDirectory;
            // These session flags are bools. As with Enabled, an unset flag looks the same as one
            // deliberately set to false.
            this.ReconnectionAction = ReconnectionAction;
            this.EnableRemoteControl = EnableRemoteControl;
            this.AllowLogon = AllowLogon;
            this.BrokenConnectionAction = BrokenConnectionAction;
            this.ConnectClientDrivesAtLogon = ConnectClientDrivesAtLogon;
            this.ConnectClientPrintersAtLogon = ConnectClientPrintersAtLogon;
            this.DefaultToMainPrinter = DefaultToMainPrinter;
            // The three time limits are stored without any range check. Zero and negative values
            // are kept as given, so any limits must be enforced wherever these values are used.
            this.MaxConnectionTime = MaxConnectionTime;
            this.MaxDisconnectionTime = MaxDisconnectionTime;
            this.MaxIdleTime = MaxIdleTime;
            // CommonName is stored separately from DisplayName and the name parts. It is not built
            // from FirstName and LastName here.
            this.CommonName = CommonName;
            // The expiration date is kept as a string and is not parsed here, so a value in any
            // format, or an empty one, builds a valid input. Parsing errors can only surface
            // later.
            this.AccountExpirationDate = AccountExpirationDate;
        }

        /// <summary>
        /// Gets or sets the user's login name used to access the Active Directory domain.
        /// </summary>
        [DisplayName("User logon name")]
        public string UserLogonName { get; set; }

        /// <summary>
        /// Gets or sets the login name of the user.
        /// This is the identifier used to log into the Active Directory domain.
        /// </summary>
        [DisplayName("Login name")]
        public string LoginName { get; set; }

        /// <summary>
        /// Gets or sets the first name of the user.
        /// </summary>
        [DisplayName("First name")]
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the middle name or initial of the user associated with the user account.
        /// </summary>
        /// <value>
        /// A string representing the user's middle name or initial.
        /// </value>
        [DisplayName("Middle name")]
        public string MiddleName { get; set; }

        /// <summary>
        /// Gets or sets the last name of the user.
        /// </summary>
        /// <value>
        /// The last name of the user.
        /// </value>
        [DisplayName("Last name")]
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets the display name of the user.
        /// </summary>
        /// <remarks>
        /// In Active Directory, this is the name displayed in address books for this user.
        /// </remarks>
        [DisplayName("Display name")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the title of the user.
        /// </summary>
        [DisplayName("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the street address of the user account.
        /// This can include house number, street name, and other details.
        /// </summary>
        [DisplayName("Street address")]
        public string StreetAddress { get; set; }

        /// <summary>
        /// Gets or sets the city of the user.
        /// </summary>
        [DisplayName("City")]
        public string City { get; set; }

        /// <summary>
        /// Gets or sets the state of the user.
        /// </summary>
        [DisplayName("State")]
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the postal code of the user.
        /// </summary>
        [DisplayName("Postal code")]
        public string PostalCode { get; set; }

        /// <summary>
        /// Gets or sets the country of the user.
        /// </summary>
        [DisplayName("Country")]
        public string Country { get; set; }

        /// <summary>
        /// Gets or sets the home phone number of the user.
        /// </summary>
        /// <remarks>
        /// This property represents the user's primary and home phone number.
        /// </remarks>
        [DisplayName("Home phone")]
        public string HomePhone { get; set; }

        /// <summary>
        /// Gets or sets the IP phone number of the user.
        /// </summary>
        [DisplayName("IP phone")]
        public string IpPhone { get; set; }

        /// <summary>
        /// Gets or sets the telephone number of the user.
        /// </summary>
        [DisplayName("Telephone number")]
        public string TelephoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the mobile phone number of the user.
        /// </summary>
        /// <remarks>
        /// This property represents the personal mobile phone number of the user.
        /// </remarks>
        [DisplayName("Mobile phone")]
        public string MobilePhone { get; set; }

        /// <summary>
        /// Gets or sets the fax number associated with the user's directory entry.
        /// </summary>
        [DisplayName("Fax")]
        public string Fax { get; set; }

        /// <summary>
        /// Gets or sets the email address of the user.
        /// </summary>
        [DisplayName("Email address")]
        public string EmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the organization the user works for.
        /// </summary>
        [DisplayName("Company")]
        public string Company { get; set; }

        /// <summary>
        /// Gets or sets the department of the user.
        /// </summary>
        /// <value>
        /// A string representing the department the user belongs to.
        /// </value>
        [DisplayName("Department")]
        public string Department { get; set; }

        /// <summary>
        /// Gets or sets the office name of the user.
        /// </summary>
        [DisplayName("Office name")]
        public string OfficeName { get; set; }

        /// <summary>
        /// Gets or sets the name of the manager for the user.
        /// </summary>
        [DisplayName("Manager name")]
        public string ManagerName { get; set; }

        /// <summary>
        /// Gets or sets the description of the user.
        /// </summary>
        [DisplayName("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the notes for the user.
        /// </summary>
        [DisplayName("Notes")]
        public string Notes { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether the user account is enabled or disabled.
        /// </summary>
        [DisplayName("Enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the active directory user domain context.
        /// </summary>
        [DisplayName("Container")]
        public string Container { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier for the user, typically representing an employee ID.
        /// </summary>
        /// <value>
        /// The employee ID of the user.
        /// </value>
        [DisplayName("Employee ID")]
        public string EmployeeID { get; set; }

        /// <summary>
        /// Gets or sets the unique number assigned to the user, often used as an employee number.
        /// </summary>
        /// <value>
        /// The employee number of the user.
        /// </value>
        [DisplayName("Employee number")]
        public string EmployeeNumber { get; set; }

        /// <summary>
        /// Gets or sets the organization to which the user belongs.
        /// </summary>
        [DisplayName("Organization")]
        public string Organization { get; set; }

        /// <summary>
        /// Gets or sets the organizational unit (OU) of the user.
        /// </summary>
        /// <remarks>
        /// This property specifies the existing OU attribute of the user.
        /// </remarks>
        [DisplayName("Organizational unit (OU)")]
        public string OrganizationalUnit { get; set; }

        /// <summary>
        /// Gets or sets the profile path for the user.
        /// </summary>
        [DisplayName("Profile path")]
        public string ProfilePath { get; set; }

        /// <summary>
        /// Gets or sets the path to the script that a user's system runs at logon time.
        /// </summary>
        [DisplayName("Script path")]
        public string ScriptPath { get; set; }

        /// <summary>
        /// Gets or sets the home drive for the user.
        /// </summary>
        [DisplayName("Home drive")]
        public string HomeDrive { get; set; }

        /// <summary>
        /// Gets or sets the home directory for the user.
        /// </summary>
        /// <remarks>
        /// This property is typically used to specify the default home folder for the user.
        /// </remarks>
        [DisplayName("Home directory")]
        public string HomeDirectory { get; set; }

        /// <summary>
        /// Gets or sets the home drive for the user's Terminal Services profile.
        /// </summary>
        [DisplayName("Terminal services home drive")]
        public string TerminalServicesHomeDrive { get; set; }

        /// <summary>
        /// Gets or sets the home directory for the user in a Terminal Services session.
        /// </summary>
        [DisplayName("Terminal services home directory")]
        public string TerminalServicesHomeDirectory { get; set; }

        /// <summary>
        /// Gets or sets the profile path for the user in a Terminal Services environment.
        /// </summary>
        [DisplayName("Terminal services profile path")]
        public string TerminalServicesProfilePath { get; set; }

        /// <summary>
        /// Gets or sets the initial program that is run when a Terminal Services session is started.
        /// </summary>
        [DisplayName("Terminal services initial program")]
        public string TerminalServicesInitialProgram { get; set; }
    }
}
