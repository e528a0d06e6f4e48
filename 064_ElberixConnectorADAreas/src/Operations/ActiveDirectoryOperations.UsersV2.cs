/*
 * Exposes user-related directory operations as connector actions. They find users whose passwords
 * expire within a given number of days, check whether an account name exists, delete a user, set a
 * password, list a user's groups and update user attributes. Each operation either searches from
 * the shared SearchRoot or opens a domain PrincipalContext with the shared Credentials, then wraps
 * its outcome in an OperationResult. Every operation takes a breakOnError flag: caught exceptions
 * are rethrown when it is true, and are otherwise logged as warnings through Logger and returned
 * as failed results. Caller-supplied names that go into LDAP filter strings first pass through
 * EscapeLdapFilterValue, so filter metacharacters in a name are matched literally.
 */
using Microsoft.OData.Edm;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.ModelV2;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Security;
using System.Text;
using ADGroupDetail = Elberix.Connector.AD.Areas.Operations.Model.ADGroupDetail;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class UsersV2 : ActiveDirectoryOperations
        {
            /// <summary>
            /// Lists the users whose password expiry falls in a window that starts today and ends
            /// input.DaysToExpire days later, using the domain's maximum password age. Each hit is
            /// reopened as a DirectoryEntry bound with the configured LDAP user and password before
            /// ADUserDetail.Get reads it. The operation is marked as having no side effects, so the
            /// runtime may run repeated calls independently.
            /// </summary>
            [Operation("4A7BBFE6-D7E5-4974-A2F4-2245A6C47FA4")]
            [DisplayName("Get users with password about to expire")]
            [Description("Gets the users with password about to expire")]
            [HasSideEffects(hasSideEffects: false)]
            [AvailableIteratorOptions(IteratorOptions.ContinueOnError | IteratorOptions.IndependentOperations)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResult<List<ADUserDetail>> GetUsersWithPasswordAboutToExpire([InputParameter("14F7D209-404F-496D-A8FA-294B06837FBD"), DefaultRuntimeMode(RuntimeMode.CustomRecordMapping), ParameterDisplayName("Input")] GetUsersWithPasswordAboutToExpireInput input, [InputParameter("F9EE4E29-7B2F-45CD-B2FE-C39FBEE2482F", 2), ParameterDisplayName("Break workflow on error"), ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError)), DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)] bool breakOnError = false)
            {
                try
                {
                    // Collects one ADUserDetail per search hit and keeps the order in which
                    // FindAll returns them.
                    var ret = new List<ADUserDetail>();

                    // The maximum password age is passed to GetExpirationFilter together with the
                    // two window dates.
                    var maxPasswordAge = GetMaxPwdAge();

                    // A result of TimeSpan.MinValue short-circuits the search. The caller gets a
                    // successful, empty list rather than a failure.
                    if (maxPasswordAge == TimeSpan.MinValue)
                    {
                        return OperationResult<List<ADUserDetail>>.SuccessfulWithResults(ret);
                    }

                    // Window example: with DaysToExpire = 7, the bounds are today at midnight and
                    // the midnight seven days later. DateTime.Today carries no time of day. A
                    // negative DaysToExpire puts the end bound before the start bound.
                    using var directorySearcher = new DirectorySearcher(SearchRoot)
                    {
                        Filter = GetExpirationFilter(DateTime.Today, DateTime.Today.AddDays(input.DaysToExpire), maxPasswordAge)
                    };
                    // FindAll returns a disposable collection. The using declaration releases it
                    // when the method returns, after every entry has been read.
                    using var queryResults = directorySearcher.FindAll();

                    if (queryResults != null)
                    {
                        foreach (SearchResult result in queryResults)
                        {
                            // Each result gets its own DirectoryEntry, which is disposed at the
                            // end of that loop iteration, after ADUserDetail.Get has returned.
                            using var userEntry = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);

                            var user = ADUserDetail.Get(userEntry);

                            ret.Add(user);
                        }
                    }
                    return OperationResult<List<ADUserDetail>>.SuccessfulWithResults(ret);
                }
                catch (Exception ex)
                {
                    // A bare throw keeps the original stack trace. Otherwise the message is logged
                    // and the exception is returned inside a failed result, so the workflow can go
                    // on.
                    if (breakOnError)
                    {
                        throw;
                    }
                    else
                    {
                        Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");

                        return OperationResult<List<ADUserDetail>>.FailedWithException(ex);
                    }
                }
            }

            /// <summary>
            /// Reports whether any object below SearchRoot has the given sAMAccountName. A
            /// successful false means the search ran and matched nothing, while errors from the
            /// search go through the breakOnError handling.
            /// </summary>
            [Operation("E30F55FD-E877-4F06-80B3-09CB8353A3E4")]
            [DisplayName("Object exists")]
            [Description("Checks if object with given name exists in Active Directory")]
            [HasSideEffects(hasSideEffects: false)]
            [AvailableIteratorOptions(IteratorOptions.ContinueOnError | IteratorOptions.IndependentOperations)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResultPrimitive<bool> ObjectExists([InputParameter("95628065-60E7-44A5-A45A-A105C1171DB7"), DefaultRuntimeMode(RuntimeMode.CustomRecordMapping), ParameterDisplayName("Input")] ObjectExistsInput input, [InputParameter("F5D8C24D-3412-4BF8-9500-ACDDBE66E4E9", 2), ParameterDisplayName("Break workflow on error"), ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError)), DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)] bool breakOnError = false)
            {
                try
                {
                    var ret = false;

                    // The filter has no objectClass term, so a group or computer with that account
                    // name also counts as existing.
                    using (var directorySearcher = new DirectorySearcher(SearchRoot))
                    {
                        // Searching for (&(SAMAccountName=USERNAME)) will find both users and groups
                        directorySearcher.Filter = $"(&(SAMAccountName={EscapeLdapFilterValue(input.ObjectName)}))";
                        // Subtree scope covers SearchRoot and every container beneath it, not just
                        // its direct children.
                        directorySearcher.SearchScope = SearchScope.Subtree;

                        // FindOne stops at the first match, because only existence matters.
                        // Several objects sharing the name give the same true. A null or empty
                        // ObjectName produces the filter (&(SAMAccountName=)).
                        var result = directorySearcher.FindOne();
                        if (result != null)
                        {
                            ret = true;
                        }
                    }
                    return OperationResultPrimitive<bool>.SuccessfulWithResults(ret);
                }
                catch (Exception ex)
                {
                    if (breakOnError)
                    {
                        throw;
                    }
                    else
                    {
                        Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");

                        return OperationResultPrimitive<bool>.FailedWithException(ex);
                    }
                }
            }

            /// <summary>
            /// Deletes a user found by identity through a domain PrincipalContext. A blank username
            /// fails before any directory call. If anything in the first attempt throws, the lookup
            /// and delete are repeated once against the domain name with ".local" removed. Only an
            /// exception from that second attempt reaches the breakOnError handling.
            /// </summary>
            [Operation("A36FFED5-AF06-4877-8398-BC9A7A31E8CF")]
            [DisplayName("Remove user")]
            [Description("Removes User from Active Directory. Returns empty string if succesful.")]
            [HasSideEffects(hasSideEffects: true)]
            [AvailableIteratorOptions(IteratorOptions.ContinueOnError | IteratorOptions.IndependentOperations)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResult RemoveUser([InputParameter("767925D5-9C39-4818-B860-7091BC9F7ACE"), DefaultRuntimeMode(RuntimeMode.CustomRecordMapping), ParameterDisplayName("Input")] RemoveUserInput input, [InputParameter("6631262B-E328-4A40-BB4D-1AC14DEA9EC9", 2), ParameterDisplayName("Break workflow on error"), ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError)), DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)] bool breakOnError = false)
            {
                // IsNullOrWhiteSpace rejects null, empty and whitespace-only names before any
                // connection to the domain is opened.
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResult.FailedWithErrorMessage("No username provided");
                }

                try
                {
                    using (PrincipalContext principalDomainContext = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
                    {
                        // FindByIdentity matches the string against several identity forms, such
                        // as SAM account name, user principal name or distinguished name, and
                        // builds no filter from it, so the name is not escaped here.
                        var user = UserPrincipal.FindByIdentity(principalDomainContext, input.Username);
                        if (user != null)
                        {
                            // Principal.Delete removes the account from the store right away, with
                            // no separate save step.
                            user.Delete();
                            return OperationResult.Success;
                        }
                        MaybeThrowIfUserNotFound(breakOnError, input.Username);
                        return OperationResult.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username));
                    }
                }
                catch
                {
                    try
                    {
                        // Example: a DomainName of corp.local becomes corp, and the same find and
                        // delete steps run against that name. Replace removes every occurrence of
                        // ".local", not only a trailing one.
                        var domain = Credentials.DomainName.Replace(".local", "");

                        using (var principalDomainContext = new PrincipalContext(ContextType.Domain, domain, Credentials.LDAPUser, Credentials.LDAPPassword))
                        {
                            var user = UserPrincipal.FindByIdentity(principalDomainContext, input.Username);
                            if (user != null)
                            {
                                user.Delete();
                                return OperationResult.Success;
                            }
                            MaybeThrowIfUserNotFound(breakOnError, input.Username);
                            return OperationResult.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username));
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only a failure of this second attempt is logged or rethrown. The
                        // exception from the first attempt is discarded.
                        if (breakOnError)
                        {
                            throw;
                        }
                        else
                        {
                            Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");

                            return OperationResult.FailedWithException(ex);
                        }
                    }
                }
            }

            /// <summary>
            /// Sets a new password on the account whose sAMAccountName matches, limited to
            /// objectClass=user. It does this by invoking the directory's SetPassword method on the
            /// account's entry and then committing. A blank username or no match returns a failure
            /// without touching the directory.
            /// </summary>
            [Operation("38DE5261-D3B1-4C22-A029-E612F9C0CBE5")]
            [DisplayName("Reset user password")]
            [Description("Changes password for User. Returns empty string if succesful.")]
            [HasSideEffects(hasSideEffects: true)]
            [AvailableIteratorOptions(IteratorOptions.ContinueOnError | IteratorOptions.IndependentOperations)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResult ResetUserPassword([InputParameter("803B4DED-9C86-4861-9B62-747D820F74EE"), DefaultRuntimeMode(RuntimeMode.CustomRecordMapping), ParameterDisplayName("Input")] ResetUserPasswordInput input, [InputParameter("93BCBF77-39EC-498C-BEE1-435924733FF1", 2), ParameterDisplayName("Break workflow on error"), ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError)), DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)] bool breakOnError = false)
            {
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResult.FailedWithErrorMessage("No username provided");
                }

                try
                {
                    using (var directorySearcher = new DirectorySearcher(SearchRoot))
                    {
                        // Example: the username j(doe gives the filter
                        // (&(objectClass=user)(sAMAccountName=j\28doe)), so the parenthesis cannot
                        // close the filter early.
                        directorySearcher.Filter = $"(&(objectClass=user)(sAMAccountName={EscapeLdapFilterValue(input.Username)}))";

                        var result = directorySearcher.FindOne();

                        if (result != null)
                        {
                            // GetDirectoryEntry binds with the credentials of the searcher's root,
                            // whereas the other operations construct entries with Credentials
                            // explicitly.
                            var userEntry = result.GetDirectoryEntry();

                            // A null Password is sent as an empty string. If the directory rejects
                            // a password, Invoke throws, and the catch below applies breakOnError.
                            userEntry.Invoke("SetPassword", input.Password ?? "");
                            userEntry.CommitChanges();

                            return OperationResult.Success;
                        }

                        MaybeThrowIfUserNotFound(breakOnError, input.Username);
                        return OperationResult.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username));
                    }
                }
                catch (Exception ex)
                {
                    if (breakOnError)
                    {
                        throw;
                    }
                    else
                    {
                        Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");

                        return OperationResult.FailedWithException(ex);
                    }
                }
            }

            /// <summary>
            /// Lists the groups returned by the directory's Groups method on the user's entry,
            /// converting each through ADGroupDetail.Get. The user is found by sAMAccountName
            /// alone, and the entry is rebound with the configured LDAP credentials before the
            /// groups are read.
            /// </summary>
            [Operation("DD957F16-62F2-449E-A5EB-8AED6EFAD165")]
            [DisplayName("Retrieve groups for user account")]
            [Description("Get Groups where specified User exists.")]
            [HasSideEffects(hasSideEffects: false)]
            [AvailableIteratorOptions(IteratorOptions.ContinueOnError | IteratorOptions.IndependentOperations)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResult<List<ADGroupDetail>> RetrieveGroupsForUserAccount([InputParameter("FA5DE444-D158-4DFE-B2CE-7F49CF31F213"), DefaultRuntimeMode(RuntimeMode.CustomRecordMapping), ParameterDisplayName("Input")] RetrieveGroupsForUserAccountInput input, [InputParameter("F747DE3F-9D85-4329-8060-5C6BFA407509", 2), ParameterDisplayName("Break workflow on error"), ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError)), DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)] bool breakOnError = false)
            {
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResult<List<ADGroupDetail>>.FailedWithErrorMessage("No username provided");
                }

                // This filter has no objectClass term, so any object carrying that sAMAccountName
                // can be the first match.
                using (var dEntry = new DirectorySearcher(SearchRoot, $"(sAMAccountName={EscapeLdapFilterValue(input.Username)})"))
                {
                    var result = dEntry.FindOne();

                    if (result != null)
                    {
                        // The local is named UserEntry. It is disposed when the if-block ends,
                        // after the groups have been read.
                        using var UserEntry = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);

                        try
                        {
                            // Invoke returns a native directory collection as a plain object. It
                            // is cast to the non-generic IEnumerable so it can be walked without a
                            // typed element.
                            var groups = UserEntry.Invoke("Groups");
                            var ret = new List<ADGroupDetail>();

                            foreach (object group in (IEnumerable)groups)
                            {
                                // The DirectoryEntry(object) constructor wraps each native group
                                // object. Each wrapper is disposed at the end of its iteration.
                                using var groupEntry = new DirectoryEntry(group);
                                var g = ADGroupDetail.Get(groupEntry);
                                ret.Add(g);
                            }

                            return OperationResult<List<ADGroupDetail>>.SuccessfulWithResults(ret);
                        }
                        catch (Exception ex)
                        {
                            if (breakOnError)
                            {
                                throw;
                            }
                            else
                            {
                                Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");

                                return OperationResult<List<ADGroupDetail>>.FailedWithException(ex);
                            }
                        }
                    }
                    // This point is reached only when FindOne found no matching object.
                    MaybeThrowIfUserNotFound(breakOnError, input.Username);
                    return OperationResult<List<ADGroupDetail>>.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username));
                }
            }

            /// <summary>
            /// Copies the input fields onto a new ADUserDetail and passes it, with its LoginName as
            /// the account key, to SetPropertiesForUserAccount. The try covers only the copying.
            /// SetPropertiesForUserAccount receives breakOnError itself, and the string it returns
            /// becomes the value of the successful result without being checked here.
            /// </summary>
            [Operation("131CA484-EDA9-4AE6-8228-0A21A27556E0")]
            [DisplayName("Update user account")]
            [Description("Updates Active Directory User. Returns empty string if succesful.")]
            [HasSideEffects(hasSideEffects: true)]
            [AvailableIteratorOptions(IteratorOptions.ContinueOnError | IteratorOptions.IndependentOperations)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            [ODataAction]
            public OperationResult<string> UpdateUserAccount([InputParameter("B6E77EAA-B620-432C-BC0B-004CF8847122"), DefaultRuntimeMode(RuntimeMode.CustomRecordMapping), ParameterDisplayName("Input")] UpdateUserAccountInput input, [InputParameter("9E4E376F-8522-4AE2-88DD-552173B0E760", 2), ParameterDisplayName("Break workflow on error"), ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError)), DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)] bool breakOnError = false)
            {
                var user = new ADUserDetail();
                try
                {
                    // LoginName identifies the account and is copied as given. No blank check runs
                    // before the write.
                    user.LoginName = input.LoginName;
                    user.FirstName = input.FirstName;
                    user.MiddleName = input.MiddleName;
                    user.LastName = input.LastName;
                    user.DisplayName = input.DisplayName;
                    user.Title = input.Title;
                    user.StreetAddress = input.StreetAddress;
                    user.City = input.City;
                    user.State = input.State;
                    user.PostalCode = input.PostalCode;
                    user.Country = input.Country;
                    user.HomePhone = input.HomePhone;
                    // The input's IpPhone field feeds Extension, and MobilePhone feeds Mobile. The
                    // model and input names differ for these.
                    user.Extension = input.IpPhone;
                    user.Mobile = input.MobilePhone;
                    user.TelephoneNumber = input.TelephoneNumber;
                    user.Fax = input.Fax;
                    user.EmailAddress = input.EmailAddress;
                    user.ManagerName = input.ManagerName;
                    user.Company = input.Company;
                    user.Department = input.Department;
                    // OfficeName feeds PhysicalDeliveryOfficeName.
                    user.PhysicalDeliveryOfficeName = input.OfficeName;
                    user.Description = input.Description;
                    user.Notes = input.Notes;
                    user.Enabled = input.Enabled;
                    user.EmployeeID = input.EmployeeID;
                    user.EmployeeNumber = input.EmployeeNumber;
                    user.Container = input.Container;
                    user.Organization = input.Organization;
                    user.OrganizationalUnit = input.OrganizationalUnit;
                    user.AccountExpiry = input.AccountExpirationDate;
                    user.ProfilePath = input.ProfilePath;
                    user.ScriptPath = input.ScriptPath;
                    // UserLogonName feeds UserPrincipalName, which is separate from LoginName, the
                    // account key.
                    user.UserPrincipalName = input.UserLogonName;
                    user.HomeDrive = input.HomeDrive;
                    user.HomeDirectory = input.HomeDirectory;
                    // The Terminal Services settings, down to MaxIdleTime, are copied across
                    // unchanged.
                    user.TerminalServicesHomeDrive = input.TerminalServicesHomeDrive;
                    user.TerminalServicesHomeDirectory = input.TerminalServicesHomeDirectory;
                    user.TerminalServicesProfilePath = input.TerminalServicesProfilePath;
                    user.TerminalServicesInitialProgram = input.TerminalServicesInitialProgram;
                    user.TerminalServicesWorkDirectory = input.TerminalServicesWorkDirectory;
                    user.ReconnectionAction = input.ReconnectionAction;
                    user.EnableRemoteControl = input.EnableRemoteControl;
                    user.AllowLogon = input.AllowLogon;
                    user.BrokenConnectionAction = input.BrokenConnectionAction;
                    user.ConnectClientDrivesAtLogon = input.ConnectClientDrivesAtLogon;
                    user.ConnectClientPrintersAtLogon = input.ConnectClientPrintersAtLogon;
                    user.DefaultToMainPrinter = input.DefaultToMainPrinter;
                    user.MaxConnectionTime = input.MaxConnectionTime;
                    user.MaxDisconnectionTime = input.MaxDisconnectionTime;
                    user.MaxIdleTime = input.MaxIdleTime;
                    user.CommonName = input.CommonName;
                    user.AccountExpiry = input.AccountExpirationDate;
                }
                catch (Exception ex)
                {
                    if (breakOnError)
                    {
                        throw;
                    }
                    else
                    {
                        Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");

                        return OperationResult<string>.FailedWithException(ex);
                    }
                }
                // This runs outside the try, so an exception from SetPropertiesForUserAccount is
                // not caught by this method's handler.
                return OperationResult<string>.SuccessfulWithResults(SetPropertiesForUserAccount(user.LoginName, user, breakOnError));
            }

            /// <summary>
            /// Replaces backslash, asterisk, both parentheses and NUL with a backslash followed by
            /// the character's two-digit hex code. All other characters are kept as they are.
            /// Example: a*(b)\c becomes a\2a\28b\29\5cc. Null or empty input is returned unchanged.
            /// </summary>
            private static string EscapeLdapFilterValue(string value)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return value;
                }

                // The builder starts at the input length. Each escaped character adds two
                // characters beyond that.
                var escaped = new StringBuilder(value.Length);
                foreach (var character in value)
                {
                    switch (character)
                    {
                        // Because every input character is handled exactly once, the backslashes
                        // added by the replacements are never escaped a second time.
                        case '\\':
                            escaped.Append(@"\5c");
                            break;
                        case '*':
                            escaped.Append(@"\2a");
                            break;
                        case '(':
                            escaped.Append(@"\28");
                            break;
                        case ')':
                            escaped.Append(@"\29");
                            break;
                        case '\0':
                            escaped.Append(@"\00");
                            break;
                        default:
                            escaped.Append(character);
                            break;
                    }
                }
                return escaped.ToString();
            }
        }
    }
}
