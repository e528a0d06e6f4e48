/*
 * Adds an Active Directory user account to a group or removes it, as workflow operations. Both
 * operations find accounts by sAMAccountName under SearchRoot, using escaped filter values, then
 * call the ADSI "Add" or "Remove" method on the group's DirectoryEntry. Each returns an
 * OperationResultPrimitive<bool>: true when membership changed, false when nothing was changed or
 * an account was not found. Add checks membership first through IsUserGroupMember. When
 * breakOnError is set, an exception is rethrown; otherwise it is logged and returned as a failed
 * result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        /// <summary>
        /// The underlying type is uint because SecurityGroup needs the top bit, which does not fit
        /// a positive int. The values are single bits, so they combine: a global security group is
        /// SecurityGroup | GlobalGroup = 0x80000002.
        /// </summary>
        public enum GroupType:uint
        {
            SecurityGroup = 0x80000000, // Security Group : 0b10000000000000000000000000000000,
            UniversalGroup = 0x00000008, // Universal Group : 0b00000000000000000000000000001000,
            GlobalGroup = 0x00000002, // Global Group : 0b00000000000000000000000000000010,
            DomainLocalGroup = 0x00000004,  // Domain Local Group : 0b00000000000000000000000000000100
        }

        /// <summary>
        /// Methods concerning adding/removing user account to/from groups
        /// </summary>
        /// <seealso cref="Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations" />
        /// <seealso cref="ActiveDirectoryOperations" />
        public partial class UserToGroupV2 : ActiveDirectoryOperations
        {
            /// <summary>
            /// Adds User to AD Group
            /// </summary>
            /// <param name="input">Username and group name</param>
            /// <param name="breakOnError">Break workflow on error</param>
            /// <returns>OperationResultPrimitive</returns>
            [Operation,
             DisplayName("Add user account to group"),
             Description("Adds User to AD Group"),
             AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError),
             DefaultIteratorOptions(IteratorOptions.IndependentOperations), HasSideEffects,
             ODataAction]
            public OperationResultPrimitive<bool> AddUserAccountToGroup(
                [InputParameter, 
                 ParameterDisplayName("Input"), 
                 DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                AddUserAccountToGroupInput input, 
                [InputParameter, 
                 ParameterDisplayName("Break workflow on error"),
                 DefaultRuntimeMode(RuntimeMode.ConfigurationMapping), 
                 ConfigurationMapping("ThrowOnError")]
                bool breakOnError = false)
            {
                try
                {
                    // Checking membership first means an existing member yields a successful
                    // false, and the group is never written to.
                    if (IsUserGroupMember(input.Username, input.GroupName))
                    {
                        Logger.LogInformation("User was already part of group");
                        return OperationResultPrimitive<bool>.SuccessfulWithResults(false);
                    }

                    // The group name is escaped, so characters such as '*' or '(' in it match
                    // literally instead of changing the filter; FindOne takes only the first hit.
                    var groupSearch = new DirectorySearcher(SearchRoot, "(sAMAccountName="
                                                                        + EscapeLdapFilterValue(input.GroupName) + ")");
                    var groupSearchResult = groupSearch.FindOne();
                    if (groupSearchResult == null)
                    {
                        Logger.LogWarning($"Group '{input.GroupName}' not found");
                        return OperationResultPrimitive<bool>.SuccessfulWithResults(false);
                    }

                    // The group entry is bound with the configured LDAP credentials, so the later
                    // write runs under that account.
                    var destinationOu = new DirectoryEntry(groupSearchResult.Path,
                        Credentials.LDAPUser,
                        Credentials.LDAPPassword);
                    var searcher = new DirectorySearcher(
                        SearchRoot, "(sAMAccountName=" + EscapeLdapFilterValue(input.Username) + ")");

                    var searchResult = searcher.FindOne();
                    // A missing user also returns false, but unlike a missing group, nothing is
                    // logged.
                    if (searchResult == null)
                        return OperationResultPrimitive<bool>.SuccessfulWithResults(false);

                    // ADSI "Add" takes the member's ADsPath from the search result; CommitChanges
                    // then saves the change to the group.
                    destinationOu.Invoke("Add", searchResult.Path);
                    destinationOu.CommitChanges();

                    return OperationResultPrimitive<bool>.SuccessfulWithResults(true);
                }
                catch (Exception ex)
                {
                    // With breakOnError, "throw;" rethrows the original exception with its stack;
                    // without it, the error becomes a failed result and the workflow goes on.
                    if (breakOnError)
                    {
                        throw;
                    }

                    Logger.LogWarning(context, $"'Add user account to group' failed. {ex.Message}");
                    return OperationResultPrimitive<bool>.FailedWithException(ex);
                }
            }

            /// <summary>
            /// Removes User from AD Group
            /// </summary>
            /// <param name="input">Username and group name</param>
            /// <param name="breakOnError">Break workflow on error</param>
            /// <returns>OperationResultPrimitive</returns>
            [Operation,
             Description("Removes User from AD Group"),
             DisplayName("Remove user account from group"),
             AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError),
             DefaultIteratorOptions(IteratorOptions.IndependentOperations), HasSideEffects,
             ODataAction]
            public OperationResultPrimitive<bool> RemoveUserAccountFromGroup(
                [InputParameter, 
                 ParameterDisplayName("Input"), 
                 DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                RemoveUserAccountFromGroupInput input, 
                [InputParameter, 
                 ParameterDisplayName("Break workflow on error"),
                 DefaultRuntimeMode(RuntimeMode.ConfigurationMapping), 
                 ConfigurationMapping("ThrowOnError")]
                bool breakOnError = false)
            {
                try
                {
                    // Removal starts from the user, not the group: the user is searched, and then
                    // the user's own group list is scanned.
                    var searcher = new DirectorySearcher(SearchRoot, "(sAMAccountName=" + EscapeLdapFilterValue(input.Username) + ")");
                    var searchResult = searcher.FindOne();
                    if (searchResult != null)
                    {
                        var obDe = new DirectoryEntry(searchResult.Path, 
                            Credentials.LDAPUser,
                            Credentials.LDAPPassword);
                        // Invoke returns object, so the result of "Groups" is cast to IEnumerable
                        // below; each item is a native ADSI group object.
                        var groups = obDe.Invoke("Groups");
                        foreach (var group in (IEnumerable)groups)
                        {
                            // This wrapper gets no explicit credentials, unlike the entries built
                            // from search paths.
                            var getDe = new DirectoryEntry(group);
                            // This is a case-insensitive string comparison against the
                            // group's sAMAccountName. Only the first matching group is changed
                            // before the method returns.
                            if (string.Equals(input.GroupName, ADProperties.GetProperty(getDe, "sAMAccountName"), StringComparison.OrdinalIgnoreCase))
                            {
                                // The user's ADsPath from the search identifies which member to
                                // drop from this group.
                                getDe.Invoke("Remove", searchResult.Path);

                                return OperationResultPrimitive<bool>.SuccessfulWithResults(true);
                            }
                        }
                        // Reached only when none of the user's groups had a matching
                        // sAMAccountName; the method then falls through to return false.
                        Logger.LogWarning($"Group '{input.GroupName}' not found");
                    }
                    else
                    {
                        Logger.LogWarning($"User '{input.Username}' not found");
                    }
                }
                catch (Exception ex)
                {
                    if (breakOnError)
                    {
                        throw;
                    }

                    Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");
                    return OperationResultPrimitive<bool>.FailedWithException(ex);
                }

                // Both not-found branches end here with a successful false; only exceptions
                // produce a failed result.
                return OperationResultPrimitive<bool>.SuccessfulWithResults(false);
            }

            /// <summary>
            /// Escapes the filter's special characters as a backslash plus two hex digits, one
            /// character at a time. For example, "a*(b)" becomes "a\2a\28b\29". Escapes are
            /// appended and never rescanned, so a backslash added here is not escaped again. Null
            /// or empty input is returned unchanged.
            /// </summary>
            private static string EscapeLdapFilterValue(string value)
            {
                if (string.IsNullOrEmpty(value))
                    return value;

                // The input length is only a starting capacity; each escaped character adds three
                // characters, and the builder grows as needed.
                var builder = new System.Text.StringBuilder(value.Length);
                foreach (var ch in value)
                {
                    switch (ch)
                    {
                        case '\\': builder.Append(@"\5c"); break;
                        case '*': builder.Append(@"\2a"); break;
                        case '(': builder.Append(@"\28"); break;
                        case ')': builder.Append(@"\29"); break;
                        case '\0': builder.Append(@"\00"); break;
                        default: builder.Append(ch); break;
                    }
                }
                return builder.ToString();
            }

            /// <summary>
            /// Username comes from the positional parameter, and GroupName is a separate settable
            /// property tagged as input parameter 0.
            /// </summary>
            public record struct UserAndGroupInput(string Username)
            {
                [InputParameter(0), DisplayName("Group name")]
                public string GroupName { get; set; }
            }

            /// <summary>
            /// The "property:" target puts DisplayName on the generated GroupName property rather
            /// than on the constructor parameter.
            /// </summary>
            public record struct AddUserAccountToGroupInput(
                string Username,
                [property: DisplayName("Group name")] string GroupName);

            /// <summary>
            /// Has the same shape as the add input, as a separate type for the remove operation.
            /// </summary>
            public record struct RemoveUserAccountFromGroupInput(
                string Username,
                [property: DisplayName("Group name")] string GroupName);
        }
    }
}
