/*
 * Reads and changes Active Directory user accounts, finding each user by sAMAccountName, either
 * with a DirectorySearcher rooted at the shared SearchRoot or with a PrincipalContext built from
 * the shared Credentials. Existence checks return a bool. The update, rename and move operations
 * return an empty string on success and the text from GetExceptionMessage when an exception is
 * caught. UpdateUserAccount does no directory work itself: it packs its parameters into an
 * ADUserDetail and passes that to SetPropertiesForUserAccount. Two private helpers support
 * password-expiry queries: one reads the domain's maxPwdAge from the search root, and one turns a
 * date window and that age into an LDAP filter on pwdLastSet.
 */
using System;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using Microsoft.OData.Edm;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using TSUSEREXLib;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class Users : ActiveDirectoryOperations
        {
            /// <summary>
            /// Looks for any object of class user under SearchRoot whose sAMAccountName equals
            /// userName. Returns true on a match. Directory errors are not caught here, so they
            /// reach the caller as exceptions.
            /// </summary>
            [Operation("75F67C5D-ADDE-42DE-90CF-545369D8E04A")]
            [DisplayName("User exists (using DirectorySearcher)")]
            [Description("Checks if User exists in Active Directory using DirectorySearcher")]
            [HasSideEffects(false)]
            [Obsolete]
            public bool UserExists([InputParameter("96D53B8E-6E8D-47CF-BCA7-0DDFB027C7C2")] [ParameterDisplayName("Username")] string userName)
            {
                // The result is captured inside the using block so the searcher is disposed before
                // the method returns.
                bool mFound;

                using (DirectorySearcher mSearch = new DirectorySearcher(SearchRoot))
                {
                    // LDAP attribute names are case-insensitive, so SAMAccountName here matches
                    // the same attribute spelled sAMAccountName elsewhere in this class. The user
                    // name passes through EscapeLdapFilterValue before it is placed in the filter.
                    mSearch.Filter = string.Format("(&(objectClass=user)(SAMAccountName={0}))", EscapeLdapFilterValue(userName));
                    // Subtree scope covers SearchRoot and every container below it, so users in
                    // nested OUs are found too.
                    mSearch.SearchScope = SearchScope.Subtree;
                    // FindOne returns null when nothing matches, which gives false.
                    SearchResult mSearchResult = mSearch.FindOne();
                    mFound = mSearchResult != null;
                }

                return mFound;
            }

            /// <summary>
            /// Checks existence through System.DirectoryServices.AccountManagement instead of a raw
            /// LDAP search. If the first attempt throws for any reason, it retries once with every
            /// ".local" removed from the domain name; for example "corp.local" becomes "corp". An
            /// exception in the retry propagates to the caller.
            /// </summary>
            [Operation("34282137-AB04-416D-AAA1-975EE0FCFC2F")]
            [DisplayName("User exists (using PrincipalContext)")]
            [Description("Checks if User exists in Active Directory using PrincipalContext")]
            [HasSideEffects(false)]
            [Obsolete]
            public bool UserExistsExt([InputParameter("09DD303F-527D-40E6-AE4C-F864768E46D8")] [ParameterDisplayName("Username")] string userName)
            {
                try
                {
                    // The context binds to the domain named in Credentials, using the LDAP user
                    // and password stored there.
                    using (PrincipalContext mContext = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
                    {
                        // FindByIdentity returns null when no account has that sAMAccountName. If
                        // several accounts match, it throws, which also sends control to the
                        // fallback.
                        using (UserPrincipal mPrincipal = UserPrincipal.FindByIdentity(mContext, IdentityType.SamAccountName, userName))
                        {
                            return mPrincipal != null;
                        }
                    }
                }
                catch
                {
                    // Replace removes each occurrence of ".local", not only a trailing one, so a
                    // name with ".local" in the middle changes there as well.
                    var validAdDomainName = Credentials.DomainName.Replace(".local", "");
                    using (PrincipalContext mContext = new PrincipalContext(ContextType.Domain, validAdDomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
                    {
                        using (UserPrincipal mPrincipal = UserPrincipal.FindByIdentity(mContext, IdentityType.SamAccountName, userName))
                        {
                            return mPrincipal != null;
                        }
                    }
                }
            }

            /// <summary>
            /// Maps each parameter one-to-one onto a new ADUserDetail and returns whatever
            /// SetPropertiesForUserAccount returns for it. The bool and Int32 parameters have no
            /// "not supplied" state, so each is always forwarded as a concrete value along with the
            /// strings.
            /// </summary>
            [Operation("621116F9-B1AD-4515-86D4-A9BA56A3BC1C")]
            [DisplayName("Update user account")]
            [Description("Updates Active Directory User. Returns empty string if succesful.")]
            [HasSideEffects]
            [Obsolete]
            public string UpdateUserAccount([Optional][InputParameter("22BAC1C7-A364-4628-AC16-F5F7B3624D89")]
            [ParameterDisplayName("User logon name")] string userLogonName,
            [Optional][InputParameter("9A8F5A83-2E2D-4271-B37A-6237849CFD8D")]
            [ParameterDisplayName("Login name")] string loginName,
            [Optional][InputParameter("F9F31E36-9FBE-4FE9-A630-676F277C4F36")]
            [ParameterDisplayName("First name")] string firstName,
            [Optional][InputParameter("F679EC8F-006A-4641-8109-E0F686E31E7E")]
            [ParameterDisplayName("Middle name")] string middleName,
            [Optional][InputParameter("F48DADF2-AAB0-463D-847A-E5FA431CBF08")]
            [ParameterDisplayName("Last name")] string lastName,
            [Optional][InputParameter("437DAB19-7050-4A2B-8C1E-7672718DC824")]
            [ParameterDisplayName("Display name")] string displayName,
            [Optional][InputParameter("E3831E22-ACC1-4B20-A304-F541FA29450A")]
            [ParameterDisplayName("Title")] string title,
            [Optional][InputParameter("C60FC681-1212-4FEA-95BC-DBD87D1A026F")]
            [ParameterDisplayName("Street address")] string streetAddress,
            [Optional][InputParameter("9FB75014-5D8D-41A5-8524-E2A971E6FF04")]
            [ParameterDisplayName("City")] string city,
            [Optional][InputParameter("CBFF0C13-C8AF-4113-AF85-D441B71242B9")]
            [ParameterDisplayName("State")] string state,
            [Optional][InputParameter("940AC9A6-4AFF-451D-B719-81675A25783A")]
            [ParameterDisplayName("Postal code")] string postalCode,
            [Optional][InputParameter("B6956CD0-7D0D-454D-89EA-E8A8454B9E06")]
            [ParameterDisplayName("Country")] string country,
            [Optional][InputParameter("94E1234F-221F-4F06-92AB-86E69C84E8BD")]
            [ParameterDisplayName("Home phone")] string homePhone,
            [Optional][InputParameter("3305AA1C-E1CB-483B-BFF6-FF209D497EF5")]
            [ParameterDisplayName("IP phone")] string ipPhone,
            [Optional][InputParameter("8F28BA02-B3DF-47C6-8A5C-638927B6237F")]
            [ParameterDisplayName("Telephone number")] string telephoneNumber,
            [Optional][InputParameter("F32C51F5-40D8-4AA0-AC26-8D4088D20EFB")]
            [ParameterDisplayName("Mobile phone")] string mobilePhone,
            [Optional][InputParameter("BCD8A64A-0B43-4490-8A83-33D0EDF5F82D")]
            [ParameterDisplayName("Fax")] string fax,
            [Optional][InputParameter("6767E1F3-A1CB-4F38-AAFA-C25FA75BE6A1")]
            [ParameterDisplayName("Email address")] string emailAddress,
            [Optional][InputParameter("247ACAED-1354-4617-BBE8-565D6968A3B6")]
            [ParameterDisplayName("Company")] string company,
            [Optional][InputParameter("A90DFAA5-D287-4DF9-B6E6-A28220D46703")]
            [ParameterDisplayName("Department")] string department,
            [Optional][InputParameter("BB00997D-3C94-4D39-B164-A56A4B61411B")]
            [ParameterDisplayName("Office name")] string officeName,
            [Optional][InputParameter("B76E0039-303A-496C-B159-D0022592AC48")]
            [ParameterDisplayName("Manager name")] string managerName,
            [Optional][InputParameter("753C0850-1859-4625-AEA1-CA06E5CABC7B")]
            [ParameterDisplayName("Description")] string description,
            [Optional][InputParameter("20A8B01B-B3BE-4CE1-B448-AA8B110F5B3C")]
            [ParameterDisplayName("Notes")] string notes,
            [Optional][InputParameter("8CC05E52-D200-4113-A534-B89C093E8B53")]
            [ParameterDisplayName("Enabled")] bool enabled,
            [Optional][InputParameter("CFC9F2D4-E656-4AAC-B772-C5E45BAAB1DF")]
            [ParameterDisplayName("Container")] string container,
            [Optional][InputParameter("0C8C898A-C6E5-49DD-B9C1-A05D2265AD75")]
            [ParameterDisplayName("Employee ID")] string employeeID,
            [Optional][InputParameter("F392E6A9-CAC3-47BC-83DB-06AD8B115959")]
            [ParameterDisplayName("Employee number")] string employeeNumber,
            [Optional][InputParameter("1466BC8B-7273-4D5C-B899-64072F64DF51")]
            [ParameterDisplayName("Organization")] string organization,
            [Optional][InputParameter("B481A83A-1D80-4FFF-85D3-AE601611A3E4")]
            [ParameterDisplayName("Organizational unit (OU)")] string organizationalUnit,
            [Optional][InputParameter("3B25338B-B49D-4230-9E49-E7592FD2647D")]
            [ParameterDisplayName("Profile path")] string profilePath,
            [Optional][InputParameter("B04BA581-A67E-4164-BF82-27F52495BE12")]
            [ParameterDisplayName("Script path")] string scriptPath,
            [Optional][InputParameter("B3CE5AE6-0484-4B2B-BB19-0DD138CE7D24")]
            [ParameterDisplayName("Home drive")] string homeDrive,
            [Optional][InputParameter("44A8C710-DA95-46F5-A6B2-324D7F61A373")]
            [ParameterDisplayName("Home directory")] string homeDirectory,
            [Optional][InputParameter("5EAB1C7F-0F32-4EB4-BEB5-2DCE1D6437E9")]
            [ParameterDisplayName("Terminal services home drive")] string terminalServicesHomeDrive,
            [Optional][InputParameter("7944CF20-EEAA-4F3E-93A6-49A6C49FB975")]
            [ParameterDisplayName("Terminal services home directory")] string terminalServicesHomeDirectory,
            [Optional][InputParameter("F58C2C49-6F1B-4705-88E4-061CAD91AAA4")]
            [ParameterDisplayName("Terminal services profile path")] string terminalServicesProfilePath,
            [Optional][InputParameter("5A1226CC-6C81-4AB0-A100-34DC3DB0142E")]
            [ParameterDisplayName("Terminal services initial program")] string terminalServicesInitialProgram,
            [Optional][InputParameter("36C8E9F9-A848-4FFC-954C-8694AB3C9B35")]
            [ParameterDisplayName("Terminal services work directory")] string terminalServicesWorkDirectory,
            [Optional][InputParameter("FFD0D7D7-060C-4C6E-B12A-D6FBF91EA524")]
            [ParameterDisplayName("Reconnection action")] bool reconnectionAction,
            [Optional][InputParameter("C4CC6DCC-4990-4E13-B4D3-C8CF999F1030")]
            [ParameterDisplayName("Enable remote control")] bool enableRemoteControl,
            [Optional][InputParameter("7DB9931F-6CD2-42BC-8A95-C4D42C1117F7")]
            [ParameterDisplayName("Allow logon")] bool allowLogon,
            [Optional][InputParameter("62B85797-01EB-418D-A4A7-3DB64D444452")]
            [ParameterDisplayName("Broken connection action")] bool brokenConnectionAction,
            [Optional][InputParameter("CFDD5680-D3D9-415F-B604-7D0D7C17FA3D")]
            [ParameterDisplayName("Connect client drives at logon")] bool connectClientDrivesAtLogon,
            [Optional][InputParameter("5674DA4E-137F-498E-86CE-6F4E23D2A977")]
            [ParameterDisplayName("Connect client printers at logon")] bool connectClientPrintersAtLogon,
            [Optional][InputParameter("245B22FB-3301-4277-945E-CC5A563CE329")]
            [ParameterDisplayName("Default to main printer")] bool defaultToMainPrinter,
            [Optional][InputParameter("2B441BFB-503C-4B1C-A0F3-F0A42B93B3AB")]
            [ParameterDisplayName("Max connection time")] Int32 maxConnectionTime,
            [Optional][InputParameter("1E58F8AE-4B40-43D2-9D57-9A2F672FB02E")]
            [ParameterDisplayName("Max disconnection time")] Int32 maxDisconnectionTime,
            [Optional][InputParameter("7100B505-29FE-4824-A28C-74D2FDB91826")]
            [ParameterDisplayName("Max idle time")] Int32 maxIdleTime,
            [Optional][InputParameter("759CFA43-48E4-47F4-B280-0045B197A3E0")]
            [ParameterDisplayName("Common name")] string commonName,
            [Optional][InputParameter("4F043E91-4623-4F88-AD38-1C3CED0B0211")]
            [ParameterDisplayName("Account expiration date")] string accountExpirationDate)
            {
                // A fresh detail object is built on every call, so no values carry over from
                // earlier updates.
                var user = new ADUserDetail();

                // loginName is stored here and is also the identity passed to
                // SetPropertiesForUserAccount at the end of the method.
                user.LoginName = loginName;
                user.FirstName = firstName;
                user.MiddleName = middleName;
                user.LastName = lastName;
                user.DisplayName = displayName;
                user.Title = title;
                user.StreetAddress = streetAddress;
                user.City = city;
                user.State = state;
                user.PostalCode = postalCode;
                user.Country = country;
                user.HomePhone = homePhone;
                // The "IP phone" input is stored in the Extension property. The names differ, so
                // look here when tracing where ipPhone ends up.
                user.Extension = ipPhone;
                user.Mobile = mobilePhone;
                user.TelephoneNumber = telephoneNumber;
                user.Fax = fax;
                user.EmailAddress = emailAddress;
                user.ManagerName = managerName;
                user.Company = company;
                user.Department = department;
                // The "Office name" input goes to PhysicalDeliveryOfficeName.
                user.PhysicalDeliveryOfficeName = officeName;
                user.Description = description;
                user.Notes = notes;
                user.Enabled = enabled;
                user.EmployeeID = employeeID;
                user.EmployeeNumber = employeeNumber;
                user.Container = container;
                user.Organization = organization;
                user.OrganizationalUnit = organizationalUnit;
                user.ProfilePath = profilePath;
                user.ScriptPath = scriptPath;
                // userLogonName becomes the UserPrincipalName. It is kept separate from loginName,
                // which identifies the account.
                user.UserPrincipalName = userLogonName;
                user.HomeDrive = homeDrive;
                user.HomeDirectory = homeDirectory;
                user.TerminalServicesHomeDrive = terminalServicesHomeDrive;
                user.TerminalServicesHomeDirectory = terminalServicesHomeDirectory;
                user.TerminalServicesProfilePath = terminalServicesProfilePath;
                user.TerminalServicesInitialProgram = terminalServicesInitialProgram;
                user.TerminalServicesWorkDirectory = terminalServicesWorkDirectory;
                user.ReconnectionAction = reconnectionAction;
                user.EnableRemoteControl = enableRemoteControl;
                user.AllowLogon = allowLogon;
                user.BrokenConnectionAction = brokenConnectionAction;
                user.ConnectClientDrivesAtLogon = connectClientDrivesAtLogon;
                user.ConnectClientPrintersAtLogon = connectClientPrintersAtLogon;
                user.DefaultToMainPrinter = defaultToMainPrinter;
                // The three session time limits are forwarded as the raw Int32 values given, with
                // no unit conversion here.
                user.MaxConnectionTime = maxConnectionTime;
                user.MaxDisconnectionTime = maxDisconnectionTime;
                user.MaxIdleTime = maxIdleTime;
                user.CommonName = commonName;
                // The expiration date stays a string at this point. Any parsing or format checking
                // is left to SetPropertiesForUserAccount.
                user.AccountExpiry = accountExpirationDate;

                // The false third argument and user.LoginName, the same value as loginName, go to
                // SetPropertiesForUserAccount unchanged.
                return SetPropertiesForUserAccount(user.LoginName, user, false);
            }

            /// <summary>
            /// Finds the user by sAMAccountName and renames the directory object's relative name to
            /// cn=newUserName. If no user matches, nothing is renamed and the empty string is still
            /// returned, the same as on success.
            /// </summary>
            [Operation("D359F171-CD54-43B8-9798-A6A279AE0E8C")]
            [DisplayName("User rename")]
            [Description("Changes name of the User")]
            [HasSideEffects]
            [Obsolete]
            public string UserRename([InputParameter("148FC817-00A3-49B7-935F-CCA25FD409CB")]
            [ParameterDisplayName("Username")] string userName,
            [InputParameter("4E789FA5-E8D4-43FB-AAED-8CCE7705A0EC")]
            [ParameterDisplayName("New username")] string newUserName)
            {
                // The empty string is the success value and is replaced only when an exception is
                // caught.
                string mRetVal = "";
                try
                {
                    using (DirectorySearcher mSearcher = new DirectorySearcher(SearchRoot))
                    {
                        // No scope is set, so DirectorySearcher's default of Subtree applies,
                        // giving the same reach as UserExists.
                        mSearcher.Filter = string.Format("(&(objectClass=user)(sAMAccountName={0}))", EscapeLdapFilterValue(userName));
                        SearchResult mSearchResult = mSearcher.FindOne();

                        if (mSearchResult != null)
                        {
                            using (DirectoryEntry mEntry = mSearchResult.GetDirectoryEntry())
                            {
                                // newUserName is joined to "cn=" as given, with no call to
                                // EscapeLdapFilterValue or other processing in this method. The
                                // change affects the object's name in the directory. This code
                                // does not touch sAMAccountName, so later lookups by the old user
                                // name still work.
                                mEntry.Rename("cn=" + newUserName);
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any failure during search or rename becomes a message string instead of an
                    // exception.
                    mRetVal = GetExceptionMessage(ex);
                }

                return mRetVal;
            }

            /// <summary>
            /// Moves a user, found by sAMAccountName, under the container whose distinguishedName
            /// is newLocationDn. One searcher does both lookups in turn, so both the user and the
            /// target must lie under SearchRoot. Every failure, including bad input, is returned as
            /// a message.
            /// </summary>
            [Operation("0FD27942-1796-4426-91DC-BAA9D2CC00B0")]
            [DisplayName("Move user")]
            [Description("Move user to another OU")]
            [HasSideEffects]
            [Obsolete]
            public string MoveUser([InputParameter("B01EDC62-4EA2-4786-84A9-A91D6755CEC2")]
            [ParameterDisplayName("Username (sAMAccountName)")] string userName,
            [InputParameter("C9E1C0A2-3DF9-4316-9A3C-D9FF90106C14")]
            [ParameterDisplayName("New location (distinguishedName)")] string newLocationDn)
            {
                string retVal = "";

                try
                {
                    // Both null and empty input raise ArgumentNullException. The catch below turns
                    // it into the returned message.
                    if (string.IsNullOrEmpty(userName))
                    {
                        throw new ArgumentNullException(nameof(userName));
                    }

                    if (string.IsNullOrEmpty(newLocationDn))
                    {
                        throw new ArgumentNullException(nameof(newLocationDn));
                    }

                    using (DirectorySearcher ds = new DirectorySearcher(SearchRoot))
                    {
                        // Built by concatenation, but it produces the same filter shape as the
                        // other lookups in this class.
                        ds.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(userName) + "))";
                        SearchResult sr = ds.FindOne();
                        if (sr == null)
                        {
                            // A missing user is reported through the same catch, so the caller
                            // receives "User (name) not found" as the message text.
                            throw new Exception("User (" + userName + ") not found");
                        }

                        // The user's entry is taken before the searcher's filter is replaced for
                        // the second lookup.
                        DirectoryEntry user = sr.GetDirectoryEntry();

                        // Reusing the searcher keeps its root at SearchRoot. A target DN outside
                        // that root is reported as not found even if it exists.
                        ds.Filter = "(distinguishedName=" + EscapeLdapFilterValue(newLocationDn) + ")";
                        ds.SearchScope = SearchScope.Subtree;
                        // Only distinguishedName is requested, because the match is used just to
                        // get the target's DirectoryEntry.
                        ds.PropertiesToLoad.Add("distinguishedName");
                        sr = ds.FindOne();
                        if (sr == null)
                        {
                            throw new Exception("DN (" + newLocationDn + ") not found");
                        }

                        DirectoryEntry newLocation = sr.GetDirectoryEntry();

                        // MoveTo makes the user a child of the target entry. Its relative name
                        // stays the same and only its parent changes.
                        user.MoveTo(newLocation);

                        // The target entry is closed once the move has been made.
                        newLocation.Close();
                    }
                }
                catch (Exception ex)
                {
                    // Validation errors, lookup failures and directory errors all end up here as
                    // message text.
                    retVal = GetExceptionMessage(ex);
                }

                return retVal;
            }

            /// <summary>
            /// Builds an LDAP filter for person/user objects whose password expires between
            /// startDate and endDate, where expiry means pwdLastSet plus maxPwdAge. Both bounds are
            /// shifted back by maxPwdAge and compared with pwdLastSet. The clause using matching
            /// rule 1.2.840.113556.1.4.803, a bitwise AND, excludes accounts whose
            /// userAccountControl has bit 65536 set. The sAMAccountType clause excludes accounts of
            /// that exact type.
            /// </summary>
            static string GetExpirationFilter(DateTime startDate, DateTime endDate, TimeSpan maxPwdAge)
            {
                string filter = "(&(objectCategory=person)(objectClass=user)(!sAMAccountType=805306370)(!userAccountControl:1.2.840.113556.1.4.803:=65536)(pwdLastSet>={0})(pwdLastSet<={1}))";
                // ToFileTime gives 100-nanosecond intervals since 1601 UTC, the same encoding
                // pwdLastSet uses. A DateTime of unspecified kind is treated as local time.
                // Example: with maxPwdAge of 42 days, startDate D and endDate D+7, pwdLastSet must
                // fall between D−42 and D−35 days.
                long startLong = startDate.Subtract(maxPwdAge).ToFileTime();
                long endLong = endDate.Subtract(maxPwdAge).ToFileTime();
                // The filter contains no braces other than {0} and {1}, so string.Format fills in
                // only the two bounds.
                return string.Format(filter, startLong, endLong);
            }

            /// <summary>
            /// Reads maxPwdAge from the SearchRoot object itself and returns it as a positive
            /// TimeSpan. It returns TimeSpan.MinValue when the attribute is absent or holds
            /// long.MinValue.
            /// </summary>
            private TimeSpan GetMaxPwdAge()
            {
                // TimeSpan.MinValue is the "no usable age" result. Passing it to
                // GetExpirationFilter would throw, because subtracting it pushes the dates out of
                // DateTime's range.
                var timespan = TimeSpan.MinValue;
                using (DirectorySearcher directorySearcher = new DirectorySearcher(SearchRoot))
                {
                    // Base scope searches only the root object, which is where maxPwdAge is read
                    // from.
                    directorySearcher.SearchScope = SearchScope.Base;
                    directorySearcher.PropertiesToLoad.Add("maxPwdAge");
                    // A base search returns the root object itself. If nothing comes back, the
                    // Contains call below throws a NullReferenceException.
                    SearchResult result = directorySearcher.FindOne();
                    if (result.Properties.Contains("maxPwdAge"))
                    {
                        // The attribute arrives as a negative 64-bit count of 100-nanosecond
                        // ticks. For example, −36,288,000,000,000 is 42 days.
                        long lngValue = (long)result.Properties["maxPwdAge"][0];
                        // long.MinValue equals TimeSpan.MinValue.Ticks. Negating it would not give
                        // a positive value, so it keeps the sentinel result.
                        if (lngValue != TimeSpan.MinValue.Ticks)
                        {
                            // Negating the value makes it positive; the 42-day example above gives
                            // TimeSpan.FromTicks(36,288,000,000,000).
                            timespan = TimeSpan.FromTicks(lngValue * -1);
                        }
                    }
                }
                return timespan;
            }

        }
    }
}
