/*
 * Moves an Active Directory user between a DirectoryEntry and a flat set of string, bool and int
 * properties. Get runs the private constructor, which reads LDAP attributes through ADProperties
 * and Terminal Services settings through the native IADsTSUserEx COM interface. It also converts
 * the large-integer accountExpires value into a short date. Save writes the properties back one
 * attribute at a time, may create the home folder and set its ACL, flips only the disabled bit of
 * userAccountControl, and renames the entry last when a common name is given. Three private fields
 * let an untouched expiry be written back as its original tick value.
 */
using System;
using System.DirectoryServices;
using System.Linq;

namespace Elberix.Connector.AD.Areas.Operations.Model
{
    public class ADUserDetail
    {
        /// <summary>
        /// Empty values mean that the account never expires.
        /// Also allows setting this property with the user's own culture
        /// date format (different than in AD) and will handle/store this correctly.
        /// </summary>
        public string AccountExpiry
        {
            // After loading this holds a short date string, or null when the account never
            // expires; after the setter runs it holds a file-time tick string, or an empty string.
            get => _accountExpiry;
            set
            {
                // Null or empty stores long.MaxValue as text, which Save writes as the
                // never-expires marker.
                if (string.IsNullOrEmpty(value))
                {
                    _accountExpiry = ACCOUNT_NEVER_EXPIRES.ToString();
                }
                else
                {
                    DateTime date;
                    // Parsing follows the current culture, so the accepted date format depends on
                    // the machine running the code. A parsed date is converted from local time to
                    // a Windows file time (100-nanosecond ticks since 1601 UTC) and stored as
                    // decimal text.
                    if (DateTime.TryParse(value, out date))
                    {
                        _accountExpiry = date.ToFileTime().ToString();
                    }
                    else
                    {
                        // Unparseable input stores an empty string, which makes Save skip
                        // accountExpires entirely and leave the directory value unchanged.
                        _accountExpiry = "";
                    }
                }
            }
        }
        private string _accountExpiry;
        /// <summary>
        /// Short date string produced during loading; Save compares AccountExpiry against it to
        /// detect that the caller did not change the expiry.
        /// </summary>
        private string _loadedAccountExpiry;
        /// <summary>
        /// Original accountExpires tick value as text, written back instead of a value re-derived
        /// from the date string.
        /// </summary>
        private string _loadedAccountExpiryTicks;
        public bool AllowLogon { get; set; }
        public bool BrokenConnectionAction { get; set; }
        public string City { get; set; }
        public string CommonName { get; set; }
        public string Company { get; set; }
        public bool ConnectClientDrivesAtLogon { get; set; }
        public bool ConnectClientPrintersAtLogon { get; set; }
        public string Container { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string CountryNotation { get; set; }
        public bool DefaultToMainPrinter { get; set; }
        public string Department { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Set only by the loading constructor; Save never writes it.
        /// </summary>
        public string DistinguishedName { get; }
        public string EmailAddress { get; set; }
        public string EmployeeID { get; set; }
        public string EmployeeNumber { get; set; }
        public bool Enabled { get; set; }
        public bool EnableRemoteControl { get; set; }
        public string Extension { get; set; }
        public string Fax { get; set; }
        public string FirstName { get; set; }
        public string HomeDirectory { get; set; }
        public string HomeDrive { get; set; }
        public string HomePhone { get; set; }
        public string LastName { get; set; }
        public string LoginName { get; set; }
        /// <summary>
        /// Built in the constructor from the first label of the UPN's domain part plus the
        /// sAMAccountName.
        /// </summary>
        public string LoginNameWithDomain { get; }
        public string ManagerName { get; set; }
        public int MaxConnectionTime { get; set; }
        public int MaxDisconnectionTime { get; set; }
        public int MaxIdleTime { get; set; }
        public string MiddleName { get; set; }
        public string Mobile { get; set; }
        public string Notes { get; set; }
        public byte[] ObjectSid { get; set; }
        public string Organization { get; set; }
        public string OrganizationalUnit { get; set; }
        public string PasswordExpirationDate { get; set; }
        public string PhysicalDeliveryOfficeName { get; set; }
        public string PostalCode { get; set; }
        public string ProfilePath { get; set; }
        public bool ReconnectionAction { get; set; }
        public string ScriptPath { get; set; }
        public string State { get; set; }
        public string StreetAddress { get; set; }
        public string TelephoneNumber { get; set; }
        public string TerminalServicesHomeDirectory { get; set; }
        public string TerminalServicesHomeDrive { get; set; }
        public string TerminalServicesInitialProgram { get; set; }
        public string TerminalServicesProfilePath { get; set; }
        public string TerminalServicesWorkDirectory { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Raw value captured at load time; Save ignores it and re-reads userAccountControl from
        /// the entry.
        /// </summary>
        public string UserAccountControl { get; set; }
        public string UserPrincipalName { get; set; }

        /// <summary>
        /// Leaves every field at its default, including the two loaded-expiry fields. As a result,
        /// Save writes any non-empty AccountExpiry exactly as the setter stored it.
        /// </summary>
        public ADUserDetail() { }

        internal static ADUserDetail Get(DirectoryEntry directoryUser)
        {
            return new ADUserDetail(directoryUser);
        }

        /// <summary>
        /// Does nothing when directoryUser is null; a null details throws on the first property
        /// access. Attributes are written in a fixed order, with the rename coming last.
        /// </summary>
        internal static void Save(DirectoryEntry directoryUser, ADUserDetail details)
        {
            if (directoryUser != null)
            {
                ADProperties.SetProperty(directoryUser, "title", details.Title);
                ADProperties.SetProperty(directoryUser, "givenName", details.FirstName);
                ADProperties.SetProperty(directoryUser, "initials", details.MiddleName);
                ADProperties.SetProperty(directoryUser, "sn", details.LastName);
                ADProperties.SetProperty(directoryUser, "streetAddress", details.StreetAddress);
                ADProperties.SetProperty(directoryUser, "l", details.City);
                ADProperties.SetProperty(directoryUser, "st", details.State);
                ADProperties.SetProperty(directoryUser, "postalCode", details.PostalCode);
                ADProperties.SetProperty(directoryUser, "co", details.Country);
                ADProperties.SetProperty(directoryUser, "countryCode", details.CountryCode);
                ADProperties.SetProperty(directoryUser, "c", details.CountryNotation);
                ADProperties.SetProperty(directoryUser, "telephoneNumber", details.TelephoneNumber);
                ADProperties.SetProperty(directoryUser, "homePhone", details.HomePhone);
                ADProperties.SetProperty(directoryUser, "ipPhone", details.Extension);
                ADProperties.SetProperty(directoryUser, "mobile", details.Mobile);
                ADProperties.SetProperty(directoryUser, "facsimileTelephoneNumber", details.Fax);
                ADProperties.SetProperty(directoryUser, "mail", details.EmailAddress);
                ADProperties.SetProperty(directoryUser, "company", details.Company);
                if (!string.IsNullOrEmpty(details.AccountExpiry))
                {
                    // An expiry never reassigned since loading still equals the loaded short date,
                    // so the original ticks are written. Any value set through the setter differs
                    // from that date string and is written as the tick text the setter produced.
                    ADProperties.SetProperty(directoryUser, "accountExpires", details.AccountExpiry == details._loadedAccountExpiry ? details._loadedAccountExpiryTicks : details.AccountExpiry);
                }
                // Null and empty ManagerName are both written as an empty string. Otherwise the
                // stored name is written as is, and on load only the first relative name of the
                // manager DN is kept.
                if (string.IsNullOrEmpty(details.ManagerName))
                {
                    ADProperties.SetProperty(directoryUser, "manager", "");
                }
                else
                {
                    ADProperties.SetProperty(directoryUser, "manager", details.ManagerName);
                }
                ADProperties.SetProperty(directoryUser, "physicalDeliveryOfficeName", details.PhysicalDeliveryOfficeName);
                ADProperties.SetProperty(directoryUser, "department", details.Department);
                ADProperties.SetProperty(directoryUser, "description", details.Description);
                ADProperties.SetProperty(directoryUser, "info", details.Notes);
                ADProperties.SetProperty(directoryUser, "displayName", details.DisplayName);
                ADProperties.SetProperty(directoryUser, "employeeID", details.EmployeeID);
                ADProperties.SetProperty(directoryUser, "employeeNumber", details.EmployeeNumber);
                ADProperties.SetProperty(directoryUser, "o", details.Organization);
                ADProperties.SetProperty(directoryUser, "profilePath", details.ProfilePath);
                ADProperties.SetProperty(directoryUser, "scriptPath", details.ScriptPath);
                ADProperties.SetProperty(directoryUser, "userPrincipalName", details.UserPrincipalName);
                ADProperties.SetProperty(directoryUser, "HomeDrive", details.HomeDrive);
                if (!string.IsNullOrEmpty(details.HomeDirectory))
                {
                    // Converts a drive colon into an administrative share marker, e.g.
                    // "\\srv\D:\home\a" becomes "\\srv\D$\home\a", so the folder can be reached
                    // over the network.
                    var path = details.HomeDirectory.Replace(':', '$');
                    path = RemoveDoubleBackslashes(path);
                    //Try to create the home directory; if the path allows us to do so,
                    //or if the directory exists already, try to assign ACL permissoins.
                    try
                    {
                        // Any failure here, such as a missing objectSid on the entry, no access to
                        // the share, or an ACL error, is swallowed so the remaining attributes are
                        // still written.
                        if (!System.IO.Directory.Exists(path))
                        {
                            System.IO.Directory.CreateDirectory(path);
                        }
                        byte[] sid = (byte[])directoryUser.Properties["objectSid"][0];
                        ActiveDirectoryOperations.SetFolderACL(sid, path);
                    }
                    catch { }
                }
                // Written with the caller's original path, colon included, whether or not the
                // folder step succeeded.
                ADProperties.SetProperty(directoryUser, "HomeDirectory", details.HomeDirectory);
                try
                {
                    // If the cast or any setter throws, the remaining Terminal Services values are
                    // skipped silently and Save continues.
                    TSUSEREXLib.IADsTSUserEx userEx = null;
                    userEx = (TSUSEREXLib.IADsTSUserEx)directoryUser.NativeObject;
                    // Blank strings are not written, so these properties cannot be cleared through
                    // Save.
                    if (!string.IsNullOrWhiteSpace(details.TerminalServicesHomeDrive))
                    {
                        userEx.TerminalServicesHomeDrive = details.TerminalServicesHomeDrive;
                    }
                    if (!string.IsNullOrWhiteSpace(details.TerminalServicesHomeDirectory))
                    {
                        userEx.TerminalServicesHomeDirectory = details.TerminalServicesHomeDirectory;
                    }
                    if (!string.IsNullOrWhiteSpace(details.TerminalServicesProfilePath))
                    {
                        userEx.TerminalServicesProfilePath = details.TerminalServicesProfilePath;
                    }
                    if (!string.IsNullOrWhiteSpace(details.TerminalServicesInitialProgram))
                    {
                        userEx.TerminalServicesInitialProgram = details.TerminalServicesInitialProgram;
                    }
                    if (!string.IsNullOrWhiteSpace(details.TerminalServicesWorkDirectory))
                    {
                        userEx.TerminalServicesWorkDirectory = details.TerminalServicesWorkDirectory;
                    }
                    // The COM interface takes integers, so each bool is mapped to 1 for true and 0
                    // for false.
                    userEx.ReconnectionAction = details.ReconnectionAction == false ? 0 : 1;
                    userEx.EnableRemoteControl = details.EnableRemoteControl == false ? 0 : 1;
                    userEx.AllowLogon = details.AllowLogon == false ? 0 : 1;
                    userEx.BrokenConnectionAction = details.BrokenConnectionAction == false ? 0 : 1;
                    userEx.ConnectClientDrivesAtLogon = details.ConnectClientDrivesAtLogon == false ? 0 : 1;
                    userEx.ConnectClientPrintersAtLogon = details.ConnectClientPrintersAtLogon == false ? 0 : 1;
                    userEx.DefaultToMainPrinter = details.DefaultToMainPrinter == false ? 0 : 1;
                    userEx.MaxConnectionTime = details.MaxConnectionTime;
                    userEx.MaxDisconnectionTime = details.MaxDisconnectionTime;
                    userEx.MaxIdleTime = details.MaxIdleTime;
                }
                catch { }
                object userAccountControlObject = "";
                int disabledFlag = 2;
                // Not guarded: an empty or non-numeric userAccountControl throws here and aborts
                // Save after the earlier attributes have already been set on the entry.
                int userAccountControl = int.Parse(ADProperties.GetProperty(directoryUser, "userAccountControl"));
                if (details.Enabled)
                {
                    // Only bit 2 changes and all other flags are kept, e.g. 514 & ~2 = 512 enables
                    // the account and 512 | 2 = 514 disables it.
                    userAccountControlObject = userAccountControl & ~disabledFlag;
                }
                else
                {
                    userAccountControlObject = userAccountControl | disabledFlag;
                }

                ADProperties.SetProperty(directoryUser, "userAccountControl", userAccountControlObject.ToString());
                if (!string.IsNullOrEmpty(details.CommonName))
                {
                    // Runs after every attribute write and only when CommonName is non-empty; the
                    // new relative name is built as "cn=" plus the value.
                    directoryUser.Rename("cn=" + details.CommonName);
                }
            }
        }

        /// <summary>
        /// Splits on every backslash, where consecutive backslashes yield empty pieces, then
        /// appends a backslash after each piece except the last.
        /// </summary>
        private static string RemoveDoubleBackslashes(string input)
        {
            char[] delimiter = { '\\' };
            string output = "";
            string[] linksPostfixAndAfterEqSign = input.Split(delimiter);
            for (int i = 0; i < linksPostfixAndAfterEqSign.Length; i++)
            {
                if (i < linksPostfixAndAfterEqSign.Length - 1)
                {
                    output += linksPostfixAndAfterEqSign[i] + "\\";
                }
                else
                {
                    output += linksPostfixAndAfterEqSign[i];
                }
            }
            return output;
        }

        /// <summary>
        /// Reached only through Get. Reads each attribute through ADProperties; the expiry, SID,
        /// Terminal Services and password-expiry reads are each isolated so a failure in one leaves
        /// its fields at their defaults.
        /// </summary>
        private ADUserDetail(DirectoryEntry directoryUser)
        {
            string domain = string.Empty;


            FirstName = ADProperties.GetProperty(directoryUser, "givenName");
            MiddleName = ADProperties.GetProperty(directoryUser, "initials");
            LastName = ADProperties.GetProperty(directoryUser, "sn");
            LoginName = ADProperties.GetProperty(directoryUser, "sAMAccountName");
            string userPrincipalName = ADProperties.GetProperty(directoryUser, "userPrincipalName");
            if (!string.IsNullOrEmpty(userPrincipalName))
            {
                // Takes the piece after the first "@". A UPN with domain part "corp.local" yields
                // domain "corp.local", and later the prefix "corp". With no UPN or no "@",
                // LoginNameWithDomain is just a backslash followed by the login name.
                if (userPrincipalName.Split('@').Length > 1)
                {
                    domain = userPrincipalName.Split('@')[1];
                }
            }
            else
            {
                domain = string.Empty;
            }

            string loginWithDomain;
            if (!string.IsNullOrEmpty(domain))
            {
                loginWithDomain = domain.Split('.').First();
            }
            else
            {
                loginWithDomain = string.Empty;
            }
            LoginNameWithDomain = loginWithDomain + "\\" + LoginName;
            StreetAddress = ADProperties.GetProperty(directoryUser, "streetAddress");
            City = ADProperties.GetProperty(directoryUser, "l");
            State = ADProperties.GetProperty(directoryUser, "st");
            PostalCode = ADProperties.GetProperty(directoryUser, "postalCode");
            Country = ADProperties.GetProperty(directoryUser, "co");
            CountryCode = ADProperties.GetProperty(directoryUser, "countryCode");
            CountryNotation = ADProperties.GetProperty(directoryUser, "c");
            Company = ADProperties.GetProperty(directoryUser, "company");
            Department = ADProperties.GetProperty(directoryUser, "department");
            HomePhone = ADProperties.GetProperty(directoryUser, "homePhone");
            Extension = ADProperties.GetProperty(directoryUser, "ipPhone");
            Mobile = ADProperties.GetProperty(directoryUser, "mobile");
            Fax = ADProperties.GetProperty(directoryUser, "facsimileTelephoneNumber");
            EmailAddress = ADProperties.GetProperty(directoryUser, "mail");
            Title = ADProperties.GetProperty(directoryUser, "title");
            string manager = ADProperties.GetProperty(directoryUser, "manager");
            if (!string.IsNullOrEmpty(manager))
            {
                // Keeps only the first comma-separated part of the manager DN with "CN=" removed,
                // e.g. "CN=Manager,OU=Staff,DC=corp" gives "Manager". ManagerName stays null when
                // no manager is set.
                string[] dnParts = manager.Split(',');
                ManagerName = dnParts[0].Replace("CN=", "");
            }
            PhysicalDeliveryOfficeName = ADProperties.GetProperty(directoryUser, "physicalDeliveryOfficeName");
            TelephoneNumber = ADProperties.GetProperty(directoryUser, "telephoneNumber");
            Description = ADProperties.GetProperty(directoryUser, "description");
            Notes = ADProperties.GetProperty(directoryUser, "info");
            DisplayName = ADProperties.GetProperty(directoryUser, "displayName");
            DistinguishedName = ADProperties.GetProperty(directoryUser, "distinguishedName");
            EmployeeID = ADProperties.GetProperty(directoryUser, "employeeID");
            EmployeeNumber = ADProperties.GetProperty(directoryUser, "employeeNumber");
            // GetEnabledStatus refreshes userAccountControl from the directory before reading it.
            Enabled = GetEnabledStatus(directoryUser);
            Organization = ADProperties.GetProperty(directoryUser, "o");
            CommonName = ADProperties.GetProperty(directoryUser, "cn");
            Container = GetContainer(directoryUser);

            try
            {
                // accountExpires arrives as a COM large-integer object and is converted through
                // reflection. A missing attribute throws on the index, is caught, and leaves the
                // expiry null.
                long accountExpiry = LongFromLargeInteger(directoryUser.Properties["accountExpires"][0]);
                // The never-expires value leaves _accountExpiry null, so AccountExpiry reads as
                // null and Save skips the attribute.
                if (!accountExpiry.Equals(ACCOUNT_NEVER_EXPIRES))
                {
                    // Converted to local time and formatted with the current culture's short date
                    // pattern.
                    _accountExpiry = DateTime.FromFileTime(accountExpiry).ToShortDateString();
                    _loadedAccountExpiry = _accountExpiry;
                    _loadedAccountExpiryTicks = accountExpiry.ToString();
                }
            }
            catch { }

            ProfilePath = ADProperties.GetProperty(directoryUser, "profilePath");
            ScriptPath = ADProperties.GetProperty(directoryUser, "scriptPath");
            UserPrincipalName = ADProperties.GetProperty(directoryUser, "userPrincipalName");
            HomeDrive = ADProperties.GetProperty(directoryUser, "HomeDrive");
            HomeDirectory = ADProperties.GetProperty(directoryUser, "HomeDirectory");
            // Read only when present, so ObjectSid stays null for an entry without a SID.
            if (directoryUser.Properties.Contains("objectSid"))
            {
                ObjectSid = (byte[])directoryUser.Properties["objectSid"][0];
            }
            TSUSEREXLib.IADsTSUserEx userEx = null;

            try
            {
                // Failure to obtain the Terminal Services interface leaves all of its fields at
                // false, zero or null.
                userEx = (TSUSEREXLib.IADsTSUserEx)directoryUser.NativeObject;
                if (userEx != null)
                {
                    TerminalServicesHomeDrive = userEx.TerminalServicesHomeDrive;
                    TerminalServicesHomeDirectory = userEx.TerminalServicesHomeDirectory;
                    TerminalServicesProfilePath = userEx.TerminalServicesProfilePath;
                    TerminalServicesInitialProgram = userEx.TerminalServicesInitialProgram;
                    TerminalServicesWorkDirectory = userEx.TerminalServicesWorkDirectory;
                    ReconnectionAction = userEx.ReconnectionAction != 0;
                    DefaultToMainPrinter = userEx.DefaultToMainPrinter != 0;
                    EnableRemoteControl = userEx.EnableRemoteControl != 0;
                    AllowLogon = userEx.AllowLogon != 0;
                    BrokenConnectionAction = userEx.BrokenConnectionAction != 0;
                    ConnectClientDrivesAtLogon = userEx.ConnectClientDrivesAtLogon != 0;
                    ConnectClientPrintersAtLogon = userEx.ConnectClientPrintersAtLogon != 0;
                    MaxConnectionTime = userEx.MaxConnectionTime;
                    MaxDisconnectionTime = userEx.MaxDisconnectionTime;
                    MaxIdleTime = userEx.MaxIdleTime;
                }
            }
            catch { }

            UserAccountControl = ADProperties.GetProperty(directoryUser, "userAccountControl");
            try
            {
                PasswordExpirationDate = directoryUser.InvokeGet("PasswordExpirationDate").ToString();
            }
            catch
            {
                // Ignore - will happen if password is set to never expire
            }
        }

        /// <summary>
        /// Reads HighPart and LowPart by reflection and joins them into one 64-bit value. LowPart
        /// is cast to uint so a negative low half does not sign-extend over the high bits. For
        /// example, HighPart 1 and LowPart -1 give 4294967296 | 4294967295 = 8589934591, and
        /// HighPart 0x7FFFFFFF with LowPart -1 gives long.MaxValue.
        /// </summary>
        private static long LongFromLargeInteger(object largeInteger)
        {
            Type type = largeInteger.GetType();
            int highPart = (int)type.InvokeMember("HighPart", System.Reflection.BindingFlags.GetProperty, null, largeInteger, null);
            int lowPart = (int)type.InvokeMember("LowPart", System.Reflection.BindingFlags.GetProperty, null, largeInteger, null);
            return (long)highPart << 32 | (uint)lowPart;
        }

        /// <summary>
        /// Returns the text after "=" in the parent's relative name, e.g. "OU=Sales" gives "Sales";
        /// an empty parent name is returned as empty.
        /// </summary>
        private string GetContainer(System.DirectoryServices.DirectoryEntry de)
        {
            string parentContainerName = de.Parent.Name;

            if (parentContainerName != "")
            {
                parentContainerName = parentContainerName.Split('=')[1].ToString();
            }

            return parentContainerName;
        }

        /// <summary>
        /// Returns false when userAccountControl is empty. Otherwise the account counts as enabled
        /// only when bit 0x0002 is clear, e.g. 512 is enabled and 514 is disabled.
        /// </summary>
        private bool GetEnabledStatus(DirectoryEntry directoryUser)
        {
            bool enabled = false;

            directoryUser.RefreshCache(new string[] { "userAccountControl" });

            string userAccountControlString = ADProperties.GetProperty(directoryUser, "userAccountControl");

            if (userAccountControlString != "")
            {
                int userAccountControlValue = int.Parse(userAccountControlString);

                //ADS_UF_ACCOUNTDISABLE = 0x0002
                if ((userAccountControlValue & 0x0002) == 0x0002)
                {
                    enabled = false;
                }
                else
                {
                    enabled = true;
                }
            }

            return enabled;
        }

        /// <summary>
        /// Equal to long.MaxValue; the constructor compares loaded ticks against it and the setter
        /// stores it as text for an empty input.
        /// </summary>
        private static long ACCOUNT_NEVER_EXPIRES = 9223372036854775807; //30828-09-14 02:48:05

    }
}
