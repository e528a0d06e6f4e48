/*
 * Implements user-level Active Directory operations that the connector host sees through
 * attributes: two existence checks, a rename, and a move between containers. Helpers build a
 * password-expiry search filter, read the maximum password age, and create or update a user
 * account. Users are found by sAMAccountName, either with DirectorySearcher from the shared
 * SearchRoot or with a PrincipalContext built from the configured credentials. Each operation
 * rejects a blank username, does the directory work, and on an exception either rethrows when
 * breakOnError is true or logs a warning and returns a failed result.
 */
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.ModelV2;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using System;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Text;
using static Elberix.Connector.ApiConnector.Shared.Metadata.Model.IteratorOptions;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class UsersV2 : ActiveDirectoryOperations
        {
            /// <summary>
            /// The metadata marks this operation as read-only and runnable per item, with
            /// independent or continue-on-error iteration.
            /// </summary>
            [Operation("E32A6617-803A-4F9D-B1B8-E99FDF46DDCC")]
            [DisplayName("User exists (using PrincipalContext)")]
            [Description("Checks if User exists in Active Directory using PrincipalContext")]
            [HasSideEffects(false)]
            [AvailableIteratorOptions(IndependentOperations | ContinueOnError)]
            [DefaultIteratorOptions(IndependentOperations)]
            [ODataAction]
            public OperationResultPrimitive<bool> UserExistsExt(
                [InputParameter("DDBAC992-7C0A-4B0C-97C4-F5C275EF2A0F", 0)][DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)][ParameterDisplayName("Input")] UserExistsExtInput input,
                [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
                [InputParameter("DFAA8474-7B00-4BC1-AEEA-FA6013AB6AD0", 2)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ParameterDisplayName("Break workflow on error")] bool breakOnError = false)
            {
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResultPrimitive<bool>.FailedWithErrorMessage("No username provided");
                }
                try
                {
                    // Binds to the configured domain with the LDAP account, then looks the user up
                    // by account name. FindByIdentity yields null when nothing matches, and that
                    // becomes a successful false.
                    using (PrincipalContext ctx = new PrincipalContext(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
                    {
                        using (UserPrincipal usr = UserPrincipal.FindByIdentity(ctx, IdentityType.SamAccountName, input.Username))
                        {
                            return OperationResultPrimitive<bool>.SuccessfulWithResults(usr != null);
                        }
                    }
                }
                catch
                {
                    try
                    {
                        // Removes every ".local" substring from the configured domain name, so
                        // corp.local becomes corp. A name without that substring is unchanged, and
                        // the retry then repeats the same bind.
                        string domainNetbios = Credentials.DomainName.Replace(".local", "");
                        using (PrincipalContext ctx = new PrincipalContext(ContextType.Domain, domainNetbios, Credentials.LDAPUser, Credentials.LDAPPassword))
                        {
                            using (UserPrincipal usr = UserPrincipal.FindByIdentity(ctx, IdentityType.SamAccountName, input.Username))
                            {
                                return OperationResultPrimitive<bool>.SuccessfulWithResults(usr != null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the retry's exception reaches this handler; the first attempt's
                        // error is discarded.
                        if (breakOnError)
                        {
                            throw;
                        }

                        Logger.LogWarning(context, "Failed, but not breaking workflow. " + ex.Message);

                        return OperationResultPrimitive<bool>.FailedWithException(ex);
                    }
                }
            }

            [Operation("7354F50C-853B-4D5E-AF15-9ED7FC79FEAD")]
            [DisplayName("User rename")]
            [Description("Changes name of the User")]
            [HasSideEffects(true)]
            [ODataAction]
            public OperationResult UserRename(
                [InputParameter("E3A804F6-8EB9-4243-BB80-CB53E254B2B1", 0)][DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)][ParameterDisplayName("Input")] UserRenameInput input,
                [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
                    [InputParameter("CE019BD9-A929-4C39-9ED1-6D526655FD19", 2)]
                    [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                    [ParameterDisplayName("Break workflow on error")] bool breakOnError = false)
            {
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResult.FailedWithErrorMessage("No username provided");
                }

                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        // Uses the same account-name filter as the existence check, with
                        // DirectorySearcher's default subtree scope.
                        searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(input.Username) + "))";
                        var rec = searcher.FindOne();

                        if (rec != null)
                        {
                            using (var userDirectoryEntry = rec.GetDirectoryEntry())
                            {
                                // Rename changes only the relative distinguished name to
                                // cn=NewUserName within the same container, so renaming to Jane
                                // Doe gives cn=Jane Doe. The sAMAccountName used for lookups stays
                                // as it was.
                                userDirectoryEntry.Rename("cn=" + input.NewUserName);
                                return OperationResult.Success;
                            }
                        }
                        // Reached only when the search found nothing; the not-found helper runs
                        // before the failure result is built.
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

                    Logger.LogWarning(context, "Failed, but not breaking workflow. " + ex.Message);
                    return OperationResult.FailedWithException(ex);
                }
            }

            [Operation("8DAA67B9-C8C2-4311-88A5-1F871DDFB9FB")]
            [DisplayName("Move user")]
            [Description("Move user to another OU")]
            [HasSideEffects(true)]
            [AvailableIteratorOptions(IndependentOperations | ContinueOnError)]
            [DefaultIteratorOptions(IndependentOperations)]
            [ODataAction]
            public OperationResult MoveUser(
                [InputParameter("E391EE9C-05A2-465E-8156-3FAB308053EB", 0)][DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)][ParameterDisplayName("Input")] MoveUserInput input,
                [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
                    [InputParameter("B7188BC0-EB92-4816-8AA3-BB8A42A69837", 2)]
                    [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                    [ParameterDisplayName("Break workflow on error")] bool breakOnError = false)
            {
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResult.FailedWithErrorMessage("No username provided");
                }
                // The destination check uses IsNullOrEmpty, so a whitespace-only DN gets past it
                // and goes on to the directory search.
                if (string.IsNullOrEmpty(input.NewLocationDn))
                {
                    if (breakOnError)
                    {
                        throw new GenericExecutionException("\'New location (distinguishedName)\' not provided");
                    }
                    return OperationResult.FailedWithErrorMessage("\'New location (distinguishedName)\' not provided");
                }
                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(input.Username) + "))";
                        var rec = searcher.FindOne();

                        if (rec == null)
                        {
                            MaybeThrowIfUserNotFound(breakOnError, input.Username);
                            return OperationResult.FailedWithErrorMessage(UserNotFoundErrorMessage(input.Username));
                        }


                        // The user entry is kept for the MoveTo call below, because the searcher
                        // is reused next with a different filter.
                        var sourceDe = rec.GetDirectoryEntry();

                        // Looks up the destination by exact distinguishedName beneath SearchRoot.
                        // A container outside the search root is therefore reported as not found,
                        // even if it exists.
                        searcher.Filter = "(distinguishedName=" + EscapeLdapFilterValue(input.NewLocationDn) + ")";
                        searcher.SearchScope = SearchScope.Subtree;
                        searcher.PropertiesToLoad.Add("distinguishedName");


                        var destinationResult = searcher.FindOne();
                        if (destinationResult == null)
                        {
                            if (breakOnError)
                            {
                                throw new GenericExecutionException("DN (" + input.NewLocationDn + ") not found");
                            }
                            return OperationResult<string>.FailedWithException(new Exception("DN (" + input.NewLocationDn + ") not found"), null);
                        }
                        using (var destDirectoryEntry = destinationResult.GetDirectoryEntry())
                        {
                            // MoveTo reparents the user object under the destination entry. The
                            // destination is closed explicitly, in addition to being disposed by
                            // the using block.
                            sourceDe.MoveTo(destDirectoryEntry);
                            destDirectoryEntry.Close();
                            return OperationResult.Success;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (breakOnError)
                    {
                        throw;
                    }

                    Logger.LogWarning(context, "Failed, but not breaking workflow. " + ex.Message);
                    return OperationResult.FailedWithException(ex);
                }
            }
            /// <summary>
            /// Builds an LDAP filter for accounts whose password expires between startDate and
            /// endDate. A password expires maxPwdAge after pwdLastSet, so both bounds are shifted
            /// back by maxPwdAge and converted to Windows file time, the unit pwdLastSet stores.
            /// For example, with maxPwdAge of 42 days and a window from today to seven days ahead,
            /// pwdLastSet must lie between 42 and 35 days ago.
            /// </summary>
            private static string GetExpirationFilter(DateTime startDate, DateTime endDate, TimeSpan maxPwdAge)
            {
                long startLong, endLong;
                // Restricts the match to person and user objects and excludes one sAMAccountType
                // value. Through the bitwise-AND matching rule, it also drops any account whose
                // userAccountControl has the 65536 bit set. The placeholders {0} and {1} receive
                // the file-time bounds.
                var filter = "(&(objectCategory=person)(objectClass=user)(!sAMAccountType=805306370)(!userAccountControl:1.2.840.113556.1.4.803:=65536)(pwdLastSet>={0})(pwdLastSet<={1}))";
                startLong = startDate.Subtract(maxPwdAge).ToFileTime();
                endLong = endDate.Subtract(maxPwdAge).ToFileTime();
                return $"{string.Format(filter, startLong, endLong)}";
            }
            /// <summary>
            /// Reads maxPwdAge from the SearchRoot object itself, using base scope, and returns it
            /// as a positive TimeSpan. It returns TimeSpan.MinValue when the attribute is absent or
            /// holds long.MinValue.
            /// </summary>
            private TimeSpan GetMaxPwdAge()
            {
                TimeSpan result = TimeSpan.MinValue;
                using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                {
                    searcher.SearchScope = SearchScope.Base;
                    searcher.PropertiesToLoad.Add("maxPwdAge");
                    SearchResult searchResult = searcher.FindOne();
                    if (searchResult.Properties.Contains("maxPwdAge"))
                    {
                        long maxPwdAgeLong = (long)searchResult.Properties["maxPwdAge"][0];
                        if (maxPwdAgeLong != TimeSpan.MinValue.Ticks)
                        {
                            // The stored interval is in negative ticks, so negating it gives the
                            // age: -36288000000000 becomes 36288000000000 ticks, which is 42 days.
                            result = TimeSpan.FromTicks(maxPwdAgeLong * -1);
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// Updates the user if the account name is found, otherwise creates it. Returns an
            /// empty string on success or an error message on failure. Exceptions inside the try
            /// become that message instead of propagating, and breakOnError is only passed on to
            /// the manager lookup.
            /// </summary>
            internal string SetPropertiesForUserAccount(string userName, ADUserDetail props, bool breakOnError)
            {
                string errResult = "";
                try
                {
                    DirectoryEntry de;
                    DirectorySearcher searcher = new DirectorySearcher(SearchRoot, $"(&(objectClass=user)(sAMAccountName={EscapeLdapFilterValue(userName)}))");
                    SearchResult sr = searcher.FindOne();
                    // The manager is given by account name and is replaced in props by that user's
                    // distinguished name before props is saved in either branch.
                    if (!string.IsNullOrEmpty(props.ManagerName))
                        props.ManagerName = GetUserProperties(new(props.ManagerName), breakOnError).Results.DistinguishedName;
                    if (sr != null)
                    {
                        // The entry is reopened by path with the configured LDAP credentials
                        // rather than taken from the search result.
                        de = new DirectoryEntry(sr.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                        ADUserDetail.Save(de, props);
                        // A non-empty Container moves the existing account after its properties
                        // are saved. A container name that resolves to nothing leaves the account
                        // in place without any error.
                        if (!string.IsNullOrEmpty(props.Container))
                        {
                            DirectoryEntry? dnewdir = GetDirectoryEntryByName(props.Container);
                            if (dnewdir != null)
                            {
                                de.MoveTo(dnewdir);
                                dnewdir.Close();
                            }
                        }
                        de.Close();
                    }
                    else
                    {
                        // For a new account, an unknown or empty container means nothing is
                        // created, and an error message is returned.
                        using (var dnewdir = GetDirectoryEntryByName(props.Container))
                        {
                            if (dnewdir != null)
                            {
                                // The CN comes from DisplayName and falls back to the account
                                // name, so userName jdoe with no display name gives CN=jdoe.
                                var name = string.IsNullOrEmpty(props.DisplayName) ? userName : props.DisplayName;
                                using (de = dnewdir.Children.Add($"CN={name}", "user"))
                                {
                                    de.Properties["sAMAccountName"].Add(userName);
                                    // The new object is committed with only its account name
                                    // first, so it exists in the directory before Save writes the
                                    // remaining properties.
                                    de.CommitChanges();
                                    dnewdir.CommitChanges();
                                    ADUserDetail.Save(de, props);
                                }
                            }
                            else
                            {
                                errResult = "Container (" + props.Container + ") not found";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from any step, including the manager lookup, land here. Writes
                    // that were already committed are not undone.
                    errResult = GetExceptionMessage(ex);
                }
                return errResult;
            }

        }
    }
}
