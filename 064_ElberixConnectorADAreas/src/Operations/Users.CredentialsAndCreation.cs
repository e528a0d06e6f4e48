/*
 * Provides older, Obsolete-marked user operations for Active Directory. Four of them (password
 * change, existence check by common name, credential check and account creation) each build an
 * input object and pass it to a new UsersV2 instance built from the shared context. They then
 * reduce its result to a string or a bool. The other two query the directory themselves through a
 * DirectorySearcher rooted at SearchRoot: one builds an LDAP filter from optional search terms and
 * reads each match into an ADUserDetail, and the other reads one user's password expiration date.
 * Failures in the string-returning wrappers come back as error text, while directory errors in the
 * two query methods reach the caller as exceptions.
 */
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace Elberix.Connector.AD.Areas.Operations
{
    /// <summary>
    /// Operations for Active Directory
    /// </summary>
    public partial class ActiveDirectoryOperations
    {
        /// <summary>
        /// Methods for managing Users
        /// </summary>
        public partial class Users : ActiveDirectoryOperations
        {
            #region Change user password

            /// <summary>
            /// Change password for Active Directory User
            /// </summary>
            ///
            /// <param name="userName">Username</param>
            /// <param name="oldPassword">Old password</param>
            /// <param name="newPassword">New password</param>
            ///
            /// <returns>String, empty string if succesful otherwise error message</returns>
            [Operation("352CCC23-6CC1-4DD7-BE1F-5F2B40834D0E")]
            [HasSideEffects(true)]
            [DisplayName("Change user password")]
            [Description("Change password for Active Directory User")]
            [Obsolete]
            public string ChangeUserPassword(
                [InputParameter("84DCF118-7B78-4999-B045-CF687CE0701C")][ParameterDisplayName("Username")] string userName,
                [InputParameter("693B3D4D-291D-40F8-AC81-46348985255B")][ParameterDisplayName("Old password")] string oldPassword,
                [InputParameter("A751E101-BB22-4BDF-A6E5-1E2CD9EAB2B2")][ParameterDisplayName("New password")] string newPassword
            )
            {
                // Only forwards the three values to UsersV2, which does the actual password
                // change. The call passes false as its second argument, as every wrapper in this
                // file does.
                var result = new UsersV2(context).ChangeUserPassword(
                    new UsersV2.ChangeUserPasswordInput(userName, oldPassword, newPassword), false);

                // Turns the result object into this method's string contract. A failure returns
                // its message, and success returns an empty string, so callers must test for empty
                // rather than for null.
                if (result.HasFailed) 
                {
                    // Returns the error text from UsersV2 unchanged, so the caller sees the same
                    // message the newer operation would report.
                    return result.ErrorMessage;
                }

                // An empty string is the success value here; no other success information is
                // passed back.
                return string.Empty;
            }

            #endregion

            #region Check if user exists by common name (deprecated)

            /// <summary>
            /// Checks if user with specified common name exists
            /// </summary>
            /// 
            /// <param name="commonName">common name</param>
            /// <returns>true if user exists, otherwise false</returns>
            [Operation("E0868229-50CF-4AF3-9652-6056095C559A")]
            [HasSideEffects(false)]
            [DisplayName("Check if user exists by common name")]
            [Description("Checks if user exists")]
            [Obsolete]
            public bool CheckIfUserExistsByCommonName(
                [InputParameter("35CD5990-4D75-45DA-9868-31B72B714248")][ParameterDisplayName("Common name")] string commonName)
            {
                // Forwards the common name to UsersV2 unchanged; any trimming or validation is
                // left to that call.
                var result = new UsersV2(context).CheckIfUserExistsByCommonName(
                    new UsersV2.CheckIfUserExistsByCommonNameInput(commonName), false);

                // Returns Results as the bool answer. HasFailed is not read here, so a failed
                // lookup reaches the caller only as whatever Results holds.
                return result.Results;
            }

            #endregion

            #region Check UserCredentials

            /// <summary>
            /// Checks if user with specified username and password
            /// </summary>
            /// 
            /// <param name="userName">username</param>
            /// <param name="userPassword">password</param>
            /// 
            [Operation("7C2DA8A0-3CC7-46EE-914B-FFFEA36CF3B7")]
            [HasSideEffects(false)]
            [DisplayName("Check user credentials")]
            [Description("Checks the user credentials and if the username and password are not valid throws exception")]
            [Obsolete]
            public bool CheckUserCredentials(
                [InputParameter("C3B756AC-AB2C-4A6F-B7BE-00766739677C")][ParameterDisplayName("Username")] string userName,
                [InputParameter("85558384-C89E-4A23-9567-C5CBBB3E38D4")][ParameterDisplayName("User password")] string userPassword)
            {
                // Delegates the username and password check to UsersV2. Unlike the
                // string-returning wrappers, this one has no path that turns a failure into a
                // message.
                var result = new UsersV2(context).CheckUserCredentials(
                    new UsersV2.CheckUserCredentialsInput(userName, userPassword), false);

                // Returns Results directly as the bool outcome without looking at HasFailed.
                return result.Results;
            }


            #endregion

            #region CreateUserAccount

            /// <summary>
            /// Create a Active Directory user
            /// </summary>
            /// 
            /// <remarks>
            /// Returns a empty string (String.Empty) if succesful otherwise a error message 
            /// </remarks>
            /// 
            /// <param name="userLogonName">The username to use when logging in</param>
            /// <param name="loginName">The username to use when logging in (for non-Windows 2000 machines)</param>
            /// <param name="firstName">First name</param>
            /// <param name="middleName">Middle name</param>
            /// <param name="lastName">Last name</param>
            /// <param name="displayName">Display name</param>
            /// <param name="title">Title</param>
            /// <param name="streetAddress">Street address</param>
            /// <param name="city">City</param>
            /// <param name="state">State</param>
            /// <param name="postalCode">Postal code</param>
            /// <param name="country">Country</param>
            /// <param name="countryCode">Country code</param>
            /// <param name="countryNotation">Country notation</param>
            /// <param name="homePhone">Home phone</param>
            /// <param name="ipPhone">IP phone</param>
            /// <param name="mobilePhone">Mobile phone number</param>
            /// <param name="telephoneNumber">Telephone number</param>
            /// <param name="fax">Fax</param>
            /// <param name="emailAddress">Email address</param>
            /// <param name="company">Company</param>
            /// <param name="department">Department</param>
            /// <param name="officeName">Office name</param>
            /// <param name="managerName">Manager name</param>
            /// <param name="description">Description</param>
            /// <param name="notes">Notes</param>
            /// <param name="enabled">Enabled set to true or false</param>
            /// <param name="container">Specifies the OU</param>
            /// <param name="employeeID">Employeee ID</param>
            /// <param name="employeeNumber">Employee number</param>
            /// <param name="organization">Organization</param>
            /// <param name="organizationalUnit">Organizational unit</param>
            /// <param name="profilePath">Profile path</param>
            /// <param name="scriptPath">Login script</param>
            /// <param name="homeDrive">Connect home directory to drive letter</param>
            /// <param name="homeDirectory">Home directory</param>
            /// <param name="terminalServicesHomeDrive">Terminal services home drive</param>
            /// <param name="terminalServicesHomeDirectory">Terminal services home directory</param>
            /// <param name="terminalServicesProfilePath">Terminal services profile path</param>
            /// <param name="terminalServicesInitialProgram">Terminal services initial program</param>
            /// <param name="terminalServicesWorkDirectory">Terminal services work directory</param>
            /// <param name="reconnectionAction">Reset connections</param>
            /// <param name="enableRemoteControl">Enable remote control</param>
            /// <param name="allowLogon">Allow logon</param>
            /// <param name="brokenConnectionAction">Disconnect</param>
            /// <param name="connectClientDrivesAtLogon">Connect client drives at logon</param>
            /// <param name="connectClientPrintersAtLogon">Connect client printers at logon</param>
            /// <param name="defaultToMainPrinter">Default to main printer</param>
            /// <param name="maxConnectionTime">Config the max connection time</param>
            /// <param name="maxDisconnectionTime">Config the max disconnect time</param>
            /// <param name="maxIdleTime">Config the max idle time</param>
            /// <param name="commonName">CN name</param>
            /// <param name="accountExpirationDate">Account expiration date</param>
            /// 
            [Operation("D5B5B4DC-BCE3-4FA8-A5D5-D9AD5DF75DC2")]
            [HasSideEffects(true)]
            [DisplayName("Create user account")]
            [Description("Create an Active Directory User. Returns empty string if succesful.")]
            [Obsolete]
            public string CreateUserAccount
                    (
                        [Optional][InputParameter("4252BEFC-9CF0-48A5-81F2-EBE22C052B80")][ParameterDisplayName("User logon name")] string userLogonName,
                        [Optional][InputParameter("5CEB60FD-4255-4EDA-87D5-385EDF086EA4")][ParameterDisplayName("Login name")] string loginName,
                        [Optional][InputParameter("63950422-F7A0-4DBD-8FAA-28BCC772841C")][ParameterDisplayName("First name")] string firstName,
                        [Optional][InputParameter("DAE3F565-4204-47F0-9142-6DE2B9A219E9")][ParameterDisplayName("Middle name")] string middleName,
                        [Optional][InputParameter("7ACFF15E-26FE-401F-A965-AF5D8D2DCB04")][ParameterDisplayName("Last name")] string lastName,
                        [Optional][InputParameter("6434D4D5-67C6-42E0-AA2B-A869181C28B8")][ParameterDisplayName("Display name")] string displayName,
                        [Optional][InputParameter("5E8FB6CD-C311-44E7-9D59-1C0AFEB00A1F")][ParameterDisplayName("Title")] string title,
                        [Optional][InputParameter("89BE987C-09B0-46CB-9F6E-265ABF2F26AC")][ParameterDisplayName("Street address")] string streetAddress,
                        [Optional][InputParameter("D379526C-841D-490F-B0D3-63F6F708D4AF")][ParameterDisplayName("City")] string city,
                        [Optional][InputParameter("85C14244-BA84-4128-91B8-527EC34803F1")][ParameterDisplayName("State")] string state,
                        [Optional][InputParameter("76F505B7-37F5-4B79-8760-B6AE3FB1C641")][ParameterDisplayName("Postal code")] string postalCode,
                        [Optional][InputParameter("186DD26D-9E52-403B-87B9-50AB1FFFC8F1")][ParameterDisplayName("Country (USA)")] string country,
                        [Optional][InputParameter("AC410240-1071-40FA-82AB-4FB889D4622E")][ParameterDisplayName("Country Code (ex: 840)")] string countryCode,
                        [Optional][InputParameter("B9FE8ED5-216D-4052-928E-50E21192BB60")][ParameterDisplayName("Country Notation (ex: US)")] string countryNotation,
                        [Optional][InputParameter("626BA77A-4768-4828-A7C7-A571BF214119")][ParameterDisplayName("Home phone")] string homePhone,
                        [Optional][InputParameter("FDFF2096-AE79-4BBC-ADE2-E635B852AC3D")][ParameterDisplayName("IP phone")] string ipPhone,
                        [Optional][InputParameter("0F4322E4-26CB-4182-A25D-6853290D4D50")][ParameterDisplayName("Telephone number")] string telephoneNumber,
                        [Optional][InputParameter("E6DBA8A2-62F6-453B-9345-5508BA2F7687")][ParameterDisplayName("Mobile phone")] string mobilePhone,
                        [Optional][InputParameter("343B58C9-ED45-49C8-B864-0B5754986E07")][ParameterDisplayName("Fax")] string fax,
                        [Optional][InputParameter("3E55F64E-C903-40DB-8234-EC88BA28A049")][ParameterDisplayName("Email address")] string emailAddress,
                        [Optional][InputParameter("97347520-D31A-4DC0-987D-6803AA3B188F")][ParameterDisplayName("Company")] string company,
                        [Optional][InputParameter("332F5C75-9D50-4844-B3D0-14AE5BFB0F12")][ParameterDisplayName("Department")] string department,
                        [Optional][InputParameter("7B1E1249-85C4-4103-B6C5-9A6A5CA6B9BC")][ParameterDisplayName("Office name")] string officeName,
                        [Optional][InputParameter("A23EC135-F5F2-43C0-B4AE-DDD07D114144")][ParameterDisplayName("Manager name")] string managerName,
                        [Optional][InputParameter("65350B3C-3E98-4FF7-99C7-5F13BEB3D347")][ParameterDisplayName("Description")] string description,
                        [Optional][InputParameter("9234623F-1AEA-40A0-96AA-C028CFDD094B")][ParameterDisplayName("Notes")] string notes,
                        [Optional][InputParameter("547D9274-002D-447F-8140-BEC2C0702958")][ParameterDisplayName("Enabled")] bool enabled,
                        [Optional][InputParameter("63043D85-C490-47D2-903A-16446EF80168")][ParameterDisplayName("Container")] string container,
                        [Optional][InputParameter("AE8DC8F5-4197-4DED-B62B-4F954C569B5A")][ParameterDisplayName("Employee ID")] string employeeID,
                        [Optional][InputParameter("8A7A8267-B59B-49B6-B4A5-3B950C2A2670")][ParameterDisplayName("Employee number")] string employeeNumber,
                        [Optional][InputParameter("73ED472B-B2D7-4885-B3B8-5B1BDD2F21A5")][ParameterDisplayName("Organization")] string organization,
                        [Optional][InputParameter("D46D1C7D-B15C-44B3-8949-19B835893F1E")][ParameterDisplayName("Organizational unit (OU)")] string organizationalUnit,
                        [Optional][InputParameter("5305D813-214F-4E03-86EE-8634BBB2521E")][ParameterDisplayName("Profile path")] string profilePath,
                        [Optional][InputParameter("3E1AE7A8-28DF-4718-B90E-27D3368196F6")][ParameterDisplayName("Script path")] string scriptPath,
                        [Optional][InputParameter("3EF12E47-82CF-4654-808A-E884DD58CBD1")][ParameterDisplayName("Home drive")] string homeDrive,
                        [Optional][InputParameter("BF9FA790-ED84-4220-9F01-5B5D15101F9E")][ParameterDisplayName("Home directory")] string homeDirectory,
                        [Optional][InputParameter("8B401334-722C-46EC-BE63-C36B6EA705B6")][ParameterDisplayName("Terminal services home drive")] string terminalServicesHomeDrive,
                        [Optional][InputParameter("9A49796D-9BC9-443B-941B-9119334C1FDA")][ParameterDisplayName("Terminal services home directory")] string terminalServicesHomeDirectory,
                        [Optional][InputParameter("2C0AB799-5256-4167-8FF9-AC878D011B5A")][ParameterDisplayName("Terminal services profile path")] string terminalServicesProfilePath,
                        [Optional][InputParameter("25F29BCD-B036-48CA-986A-AC4FFAFEEA79")][ParameterDisplayName("Terminal services initial program")] string terminalServicesInitialProgram,
                        [Optional][InputParameter("E9DF4CC0-8D99-450A-A015-3727C274E86C")][ParameterDisplayName("Terminal services work directory")] string terminalServicesWorkDirectory,
                        [Optional][InputParameter("89BE4960-09F0-4F37-A303-F2FB99E26C70")][ParameterDisplayName("Reconnection action")] bool reconnectionAction,
                        [Optional][InputParameter("7769A937-9AAE-4BE3-B4BA-6FB392AE9127")][ParameterDisplayName("Enable remote control")] bool enableRemoteControl,
                        [Optional][InputParameter("FBDF8814-842C-489C-813F-A7FB70FBD904")][ParameterDisplayName("Allow logon")] bool allowLogon,
                        [Optional][InputParameter("B31A0235-3C9B-4CEA-B295-723739BF760B")][ParameterDisplayName("Broken connection action")] bool brokenConnectionAction,
                        [Optional][InputParameter("80E06CD3-F404-41E4-906E-BE45CB43D0C3")][ParameterDisplayName("Connect client drives at logon")] bool connectClientDrivesAtLogon,
                        [Optional][InputParameter("E6F474CC-6A9B-43E4-A9D5-F1C239298B4A")][ParameterDisplayName("Connect client printers at logon")] bool connectClientPrintersAtLogon,
                        [Optional][InputParameter("B1F4F73B-CABC-4011-A415-5E6B89F79433")][ParameterDisplayName("Default to main printer")] bool defaultToMainPrinter,
                        [Optional][InputParameter("B1200716-1E9C-4402-9B29-BA6C9D18BFAE")][ParameterDisplayName("Max connection time")] int maxConnectionTime,
                        [Optional][InputParameter("42D84DF2-5A7B-469C-B7D9-865C861102F1")][ParameterDisplayName("Max disconnection time")] int maxDisconnectionTime,
                        [Optional][InputParameter("87AD8BEC-3ABC-4FB6-8B0F-9168A3E8FCA8")][ParameterDisplayName("Max idle time")] int maxIdleTime,
                        [Optional][InputParameter("D7EDEE0B-1081-4244-BC4F-890C22E4AD1E")][ParameterDisplayName("Common name")] string commonName,
                        [Optional][InputParameter("51B8B453-3E61-4119-B32D-8A3AABB9E07E")][ParameterDisplayName("Account expiration date")] string accountExpirationDate
                    )
            {
                // The arguments are positional, so their order must match the
                // CreateUserAccountInput constructor. Here mobilePhone comes before
                // telephoneNumber, which is the reverse of this method's own parameter order, so
                // any change to either list must be checked against that constructor. Omitted bool
                // and int parameters reach this call as false and 0.
                var result = new UsersV2(context).CreateUserAccount(
                    new UsersV2.CreateUserAccountInput(
                        userLogonName,
                        loginName,
                        firstName,
                        middleName,
                        lastName,
                        displayName,
                        title,
                        streetAddress,
                        city,
                        state,
                        postalCode,
                        country,
                        countryCode,
                        countryNotation,
                        homePhone,
                        ipPhone,
                        mobilePhone,
                        telephoneNumber,
                        fax,
                        emailAddress,
                        company,
                        department,
                        officeName,
                        managerName,
                        description,
                        notes,
                        enabled,
                        container,
                        employeeID,
                        employeeNumber,
                        organization,
                        organizationalUnit,
                        profilePath,
                        scriptPath,
                        homeDrive,
                        homeDirectory,
                        terminalServicesHomeDrive,
                        terminalServicesHomeDirectory,
                        terminalServicesProfilePath,
                        terminalServicesInitialProgram,
                        terminalServicesWorkDirectory,
                        reconnectionAction,
                        enableRemoteControl,
                        allowLogon,
                        brokenConnectionAction,
                        connectClientDrivesAtLogon,
                        connectClientPrintersAtLogon,
                        defaultToMainPrinter,
                        maxConnectionTime,
                        maxDisconnectionTime,
                        maxIdleTime,
                        commonName,
                        accountExpirationDate), false);

                // Same contract as the password change wrapper: a failed create returns its error
                // text, and a successful one falls through to the empty string.
                if (result.HasFailed)
                {
                    // The message from UsersV2 is passed back as is, so callers get that
                    // operation's wording.
                    return result.ErrorMessage;
                }

                // Empty means the account was created; the new account's name or path is not
                // returned.
                return string.Empty;
            }

            #endregion

            #region Get list of users based on criteria

            /// <summary>
            /// Get Users that meet certain criteria
            /// </summary>
            /// 
            /// <param name="criteria">Search criteria</param>
            /// <param name="accountName">Account name</param>
            /// <param name="onlyEnabled">Get enabled (true), disabled (false) or all (not set)</param>
            /// 
            /// <returns>List of ADUserDetail classes.</returns>
            [Operation("7268A157-866C-4740-B5F6-BE1BB69135A2")]
            [HasSideEffects(false)]
            [DisplayName("Get list of users based on criteria")]
            [Description("Get Users that meet certain criteria")]
            [Obsolete]
            public List<ADUserDetail> GetListOfUsersBasedOnCriteria(
                [Optional][InputParameter("A83EAE46-2491-4E65-A51B-CF981B2B1AF9")][ParameterDisplayName("Criteria")] string criteria,
                [Optional][InputParameter("E0E0F653-7D57-4E56-B1F3-0640DA5C656E")][ParameterDisplayName("Account name")] string accountName,
                [Optional][InputParameter("94E801DE-CCA4-4FB4-ABE5-6BEF927148DD")][ParameterDisplayName("Get enabled (true), disabled (false) or all (not set)")] bool? onlyEnabled)
            {
                // Created before the search so the method can return an empty list when the filter
                // matches nothing. That list is the only result when no exception is thrown.
                var usersList = new List<ADUserDetail>();
                try
                {
                    // Every failure inside this block, including a bad SearchRoot, a rejected
                    // filter, a failed bind or a failure in ADUserDetail.Get, is rethrown by the
                    // catch below, so the caller gets the error rather than an empty or partial
                    // list.
                    using (var searcher = new DirectorySearcher(SearchRoot))
                    {
                        // Picks one of three filters. With neither term set, every person object
                        // of class user matches. If accountName is set it takes precedence and
                        // criteria is ignored. Only when accountName is empty is criteria used.
                        if (string.IsNullOrEmpty(accountName) && string.IsNullOrEmpty(criteria))
                        {
                            // This is the only branch that also requires objectCategory=person.
                            // The two term-based filters below match on objectClass=user alone.
                            searcher.Filter = "(&(objectCategory=person)(objectClass=user))";
                        }
                        else if (!string.IsNullOrEmpty(accountName))
                        {
                            // Substring match on sAMAccountName, with the value passed through
                            // EscapeLdapFilterValue before it is inserted. For example,
                            // accountName "jo", if escaping leaves it unchanged, gives
                            // (&(objectClass=user)(sAMAccountName=*jo*)), which matches any
                            // account name containing "jo".
                            searcher.Filter = String.Format("(&(objectClass=user)(sAMAccountName=*{0}*))", EscapeLdapFilterValue(accountName));
                        }
                        else
                        {
                            // The one escaped criteria value is reused for all four attributes
                            // through the {0} placeholder, and the inner OR means a match on any
                            // of mail, sn, givenName or sAMAccountName is enough. For "an", the
                            // filter contains
                            // (mail=*an*)(sn=*an*)(givenName=*an*)(sAMAccountName=*an*).
                            searcher.Filter = String.Format("(&(objectClass=user)(|(mail=*{0}*)(sn=*{0}*)(givenName=*{0}*)(sAMAccountName=*{0}*)))", EscapeLdapFilterValue(criteria));
                        }
                        // When onlyEnabled is null the filter chosen above is used as is, so
                        // enabled and disabled accounts are both returned.
                        if (onlyEnabled.HasValue)
                        {
                            // Wraps the existing filter in a new AND clause.
                            // 1.2.840.113556.1.4.803 is the LDAP bitwise-AND matching rule, and
                            // bit 2 of userAccountControl is the account-disabled flag. So true
                            // keeps only accounts without that bit and false keeps only accounts
                            // with it. For example, true turns
                            // (&(objectClass=user)(sAMAccountName=*jo*)) into
                            // (&(&(objectClass=user)(sAMAccountName=*jo*))(!(userAccountControl:1.2.840.113556.1.4.803:=2))).
                            searcher.Filter = onlyEnabled.Value ?
                            "(&" + searcher.Filter + "(!(userAccountControl:1.2.840.113556.1.4.803:=2)))" :
                            "(&" + searcher.Filter + "(userAccountControl:1.2.840.113556.1.4.803:=2))";
                        }
                        // The result collection is disposed after the loop, so the search results
                        // must be fully read inside it. Each result is turned into an entry and an
                        // ADUserDetail before the next one is taken.
                        using (var users = searcher.FindAll())
                        foreach (SearchResult sResultSet in users)
                        {
                            // Opens a fresh DirectoryEntry for each result's path, binding with
                            // the LDAP user and password held in Credentials rather than reusing
                            // the search result's own entry.
                            var user = new DirectoryEntry(sResultSet.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                            // ADUserDetail.Get reads the user's attributes from the entry. If it
                            // fails for one user, the whole call fails through the rethrow below
                            // and no partial list is returned.
                            ADUserDetail userDetail = ADUserDetail.Get(user);
                            // Users are added in the order the searcher returns them; no sorting
                            // or de-duplication is applied.
                            usersList.Add(userDetail);
                        }
                    }
                }
                catch
                {
                    // Rethrows with the original stack trace, so the outcome is the same as having
                    // no catch at all.
                    throw;
                }
                // Reached only when the search and every per-user read succeeded.
                return usersList;
            }

            #endregion

            #region Get password expiration date

            /// <summary>
            /// Gets user's password expiration date
            /// </summary>
            /// 
            /// <param name="userName">Username</param>
            /// 
            [Operation("109E2589-FF8D-4CF9-8980-3DAC69A01B66")]
            [HasSideEffects(false)]
            [DisplayName("Get password expiration date")]
            [Description("Get user's password expiration date")]
            [Obsolete]
            public string GetPasswordExpirationDate(
                [InputParameter("B3F127E5-F359-4828-8C69-BB8BCE72A53B")][ParameterDisplayName("Username")] string userName)
            {
                // Stays empty when userName is null or empty, or when no account matches, so an
                // empty return covers both cases.
                string passwordExpirationdate = "";

                // The searcher is disposed when the method leaves this block, including when
                // FindOne or InvokeGet throws.
                using (var searcher = new DirectorySearcher(SearchRoot))
                {
                    // Skips the search entirely for a missing userName instead of querying with an
                    // empty value.
                    if (!string.IsNullOrEmpty(userName))
                    {
                        // Exact match on sAMAccountName with no wildcards, unlike the substring
                        // search in the list method, so "jo" matches only an account named exactly
                        // "jo".
                        searcher.Filter = String.Format("(&(objectClass=user)(sAMAccountName={0}))", EscapeLdapFilterValue(userName));
                        // FindOne returns only the first match. This method, like the list
                        // method, lets directory errors reach the caller.
                        SearchResult sResultSet = searcher.FindOne();

                        // A null result means no account matched, and the empty default is
                        // returned.
                        if (sResultSet != null)
                        {
                            // Uses the search result's own entry here, unlike the list method,
                            // which opens a new one with the LDAP credentials.
                            DirectoryEntry adObject = sResultSet.GetDirectoryEntry();
                            // Reads PasswordExpirationDate through the ADSI property interface
                            // instead of a raw LDAP attribute. The returned text is whatever
                            // ToString gives for that object, so for a date value its format
                            // follows the current culture.
                            passwordExpirationdate = adObject.InvokeGet("PasswordExpirationDate").ToString();
                        }
                    }
                }

                // Callers get either the formatted expiration value or an empty string. No
                // separate flag distinguishes "no user" from "no input".
                return passwordExpirationdate;
            }

            #endregion

        }
    }
}
