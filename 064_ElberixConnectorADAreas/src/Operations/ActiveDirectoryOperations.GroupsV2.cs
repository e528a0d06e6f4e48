/*
 * Group operations for the GroupsV2 container create a group, find a GroupPrincipal, read one
 * group's details and list all groups. Every operation takes a breakOnError flag mapped from
 * configuration. When the flag is set, failures are thrown so the workflow stops; when it is
 * clear, they are logged as a warning and returned as a failed OperationResult. Principal lookups
 * build a PrincipalContext from the configured domain credentials. Detail reads search under
 * SearchRoot with a DirectorySearcher, re-open each hit as a DirectoryEntry, and turn it into an
 * ADGroupDetail through ADGroupDetail.Get. The two single-group reads reject a blank name before
 * any directory call.
 */
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Text;
using Microsoft.Extensions.Logging;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using ExecutionContext = Elberix.Connector.Service.Core.Areas.Execution.Model.ExecutionContext<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration>;

namespace Elberix.Connector.AD.Areas.Operations;

public partial class ActiveDirectoryOperations
{
    [DisplayName("Groups")]
    [Description("Methods for managing Groups")]
    [Container("BE5F5387-38E2-45C0-88F1-942FA46027FD", 0)]
    [ODataContainer("GroupMethods")]
    public partial class GroupsV2 : ActiveDirectoryOperations
    {
        public GroupsV2(ExecutionContext context) : base(context) { }

        #region Create Group
        /// <summary>
        /// Creation uses the same SetPropertiesForGroup path as the obsolete UpdateGroup, keyed by
        /// the login name; a non-blank returned string counts as an error.
        /// </summary>
        [DisplayName("Create group")]
        [Description("Creates Active Directory Group")]
        [HasSideEffects(true)]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        [Operation("613516C3-6B26-4625-953E-6165B236CE9C", 0)]
        [ODataAction]
        public OperationResult CreateGroup
        (
            [InputParameter("F7BD92F5-0FAC-43B5-9866-B857B8F3FDB0", 0)]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            CreateGroupInput input,

            [InputParameter("4304C454-8BBE-469C-B6F0-138FC2DA3533", 0)]
            [ConfigurationMapping("ThrowOnError")]
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ParameterDisplayName("Break workflow on error")]
            bool breakOnError = false
        )
        {
            try
            {
                // input.ManageByName feeds ManagedByName, because the input model and the detail
                // model spell this property differently.
                ADGroupDetail adGroup = new ADGroupDetail
                {
                    LoginName = input.LoginName,
                    EmailAddress = input.EmailAddress,
                    ManagedByName = input.ManageByName,
                    GroupType = input.GroupType,
                    SecurityGroup = input.SecurityGroup,
                    Description = input.Description,
                    Notes = input.Notes
                };

                string errorMessage = SetPropertiesForGroup(adGroup.LoginName, adGroup);

                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    // With breakOnError set, the GenericExecutionException thrown here is caught
                    // by the catch below and rethrown, so it still reaches the caller. Without the
                    // flag, the message becomes a failed result.
                    if (breakOnError)
                    {
                        throw new GenericExecutionException(errorMessage);
                    }
                    return OperationResult.FailedWithErrorMessage(errorMessage);
                }

                return OperationResult.Success;
            }
            catch (Exception e)
            {
                // A bare throw keeps the original exception and stack trace. Otherwise only the
                // message is logged and the whole exception travels in the result.
                if (breakOnError)
                    throw;
                Logger.LogWarning("Failed, but not breaking workflow. " + e.Message);
                return OperationResult.FailedWithException(e);
            }
        }
        #endregion

        #region Get Group
        [DisplayName("Get group")]
        [Description("Gets a certain group from Active Directory")]
        [HasSideEffects(false)]
        [Operation("7B54BA5C-970B-4341-8BFA-27B8443EA978", 0)]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        [ODataAction]
        public OperationResult<GroupPrincipal> GetGroup
        (
            [InputParameter("28545F55-40B4-481F-AB6A-988080CE5489", 1)]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            GetGroupInput input,

            [InputParameter("EDBE0E47-0525-4730-B344-4A2AC61334E8", 2)]
            [ConfigurationMapping("ThrowOnError")]
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ParameterDisplayName("Break workflow on error")]
            bool breakOnError = false
        )
        {
            // A null, empty or whitespace-only name fails at this point; the helper throws only
            // when breakOnError is set.
            if (string.IsNullOrWhiteSpace(input.GroupName))
            {
                MaybeThrowIfGroupNameNotProvided(breakOnError);
                return OperationResult<GroupPrincipal>.FailedWithErrorMessage("No group name provided");
            }

            try
            {
                // Try default domain name
                using (PrincipalContext pc = new(ContextType.Domain, Credentials.DomainName, Credentials.LDAPUser, Credentials.LDAPPassword))
                {
                    // FindByIdentity accepts any identity form it recognises, such as a SAM
                    // account name or a distinguished name. It returns null when nothing matches.
                    GroupPrincipal? adGroup = GroupPrincipal.FindByIdentity(pc, input.GroupName);

                    if (adGroup == null)
                    {
                        if (breakOnError)
                        {
                            throw new GenericExecutionException($"No group named '{input.GroupName}' was found.");
                        }
                        return OperationResult<GroupPrincipal>.FailedWithErrorMessage($"No group named '{input.GroupName}' was found.");
                    }

                    return OperationResult<GroupPrincipal>.SuccessfulWithResults(adGroup);
                }
            }
            catch
            {
                // Removes .local from domain name
                try
                {
                    // Any exception from the first attempt lands in this catch and triggers a
                    // second lookup, including the not-found exception thrown there when
                    // breakOnError is set. The domain is retried with ".local" removed, so
                    // "corp.local" becomes "corp". Replace removes every occurrence, not only a
                    // trailing one.
                    string domainName = Credentials.DomainName.Replace(".local", "");
                    using (PrincipalContext pc = new(ContextType.Domain, domainName, Credentials.LDAPUser, Credentials.LDAPPassword))
                    {
                        GroupPrincipal? adGroup = GroupPrincipal.FindByIdentity(pc, input.GroupName);

                        if (adGroup == null)
                        {
                            if (breakOnError)
                            {
                                throw new GenericExecutionException($"No group named '{input.GroupName}' was found.");
                            }
                            return OperationResult<GroupPrincipal>.FailedWithErrorMessage($"No group named '{input.GroupName}' was found.");
                        }

                        return OperationResult<GroupPrincipal>.SuccessfulWithResults(adGroup);

                    }
                }
                catch (Exception e)
                {
                    // Only a failure in the second attempt reaches the caller or the log; the
                    // first attempt's exception is discarded.
                    if (breakOnError)
                        throw;
                    Logger.LogWarning("Failed, but not breaking workflow. " + e.Message);
                    return OperationResult<GroupPrincipal>.FailedWithException(e);
                }
            }
        }
        #endregion

        #region Get Group Properties
        [DisplayName("Get group properties")]
        [Description("Get information about specified Group.")]
        [HasSideEffects(false)]
        [Operation("5CF98752-6779-4FBE-B59A-ABC875565A1A", 0)]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        [ODataAction]
        public OperationResult<ADGroupDetail> GetGroupProperties
        (
            [InputParameter("B7F1697D-6AF3-4137-8F6B-206EC92BAE38", 1)]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            GetGroupPropertiesInput input,

            [InputParameter("878C96B8-B7DC-425A-8F48-E8A924C5462B", 2)]
            [ConfigurationMapping("ThrowOnError")]
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ParameterDisplayName("Break workflow on error")]
            bool breakOnError = false
        )
        {
            // The same blank-name rule as GetGroup applies, with the failure typed for
            // ADGroupDetail.
            if (string.IsNullOrWhiteSpace(input.GroupName))
            {
                MaybeThrowIfGroupNameNotProvided(breakOnError);
                return OperationResult<ADGroupDetail>.FailedWithErrorMessage("No group name provided");
            }

            try
            {
                // The search starts at SearchRoot, and FindOne returns the first match or null.
                using (DirectorySearcher search = new(SearchRoot))
                {
                    // The name is escaped before it goes into the filter. For example, "Sales(EU)"
                    // gives "(&(objectClass=group)(SAMAccountName=Sales\28EU\29))", so the
                    // parentheses are matched literally and do not change the filter's structure.
                    search.Filter = $"(&(objectClass=group)(SAMAccountName={EscapeLdapFilterValue(input.GroupName)}))";
                    SearchResult? result = search.FindOne();
                    if (result != null)
                    {
                        // The hit is re-opened with the configured LDAP credentials, and the entry
                        // is disposed once ADGroupDetail.Get has built the detail from it.
                        using (DirectoryEntry entry = new(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword))
                        {
                            return OperationResult<ADGroupDetail>.SuccessfulWithResults(ADGroupDetail.Get(entry));
                        }
                    }
                    else
                    {
                        if (breakOnError)
                        {
                            // This plain Exception is caught below and rethrown when breakOnError
                            // is set.
                            throw new Exception($"No group named '{input.GroupName}' was found.");
                        }
                        return OperationResult<ADGroupDetail>.FailedWithErrorMessage($"No group named '{input.GroupName}' was found.");
                    }
                }
            }
            catch (Exception e)
            {
                if (breakOnError)
                    throw;
                Logger.LogWarning("Failed, but not breaking workflow. " + e.Message);
                // The failure result carries the not-found message whatever was caught; the real
                // exception message appears only in the warning log.
                return OperationResult<ADGroupDetail>.FailedWithException(new Exception($"No group named '{input.GroupName}' was found."));
            }
        }
        #endregion

        #region Get Groups
        [DisplayName("Get groups")]
        [Description("Gets all Groups in Active Directory")]
        [HasSideEffects(false)]
        [Operation("6EAC9F50-A569-4889-959A-F0C7EE45145F", 0)]
        public OperationResult<List<ADGroupDetail>> GetGroups
        (
            [InputParameter("9BF2E15C-778C-4F65-942C-8871A69AEE08", 0)]
            [ConfigurationMapping("ThrowOnError")]
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ParameterDisplayName("Break workflow on error")]
            bool breakOnError = false
        )
        {
            // The list starts empty, so a search with no hits still returns a successful, empty
            // list.
            List<ADGroupDetail> groups = new List<ADGroupDetail>();
            try
            {
                using (DirectorySearcher search = new(SearchRoot))
                {
                    // If the caller configured a Results output parameter, its runtime settings
                    // shape the search; otherwise the searcher keeps its defaults.
                    OutputParameterRuntimeValue? resultsOutputParameter = context.OutputParameters.FirstOrDefault()?["Results"];
                    if (resultsOutputParameter != null)
                    {
                        // A RowLimit above -1 caps the search, so 50 returns at most 50 groups; -1
                        // leaves SizeLimit unchanged.
                        if (resultsOutputParameter.RowLimit > -1)
                            search.SizeLimit = resultsOutputParameter.RowLimit;
                        // PropertiesToLoad is narrowed only when at least one complex-content
                        // field is omitted, and it then holds just the names that are not omitted.
                        // When nothing is omitted, it stays empty and the searcher loads its
                        // default property set.
                        if (resultsOutputParameter.ComplexContent != null && resultsOutputParameter.ComplexContent.Any(cc => cc.Omitted))
                            search.PropertiesToLoad.AddRange(resultsOutputParameter.ComplexContent.Where(c => !c.Omitted).Select(c => c.Name).ToArray());
                    }
                    // The filter matches every object of class group under SearchRoot.
                    search.Filter = "(&(objectClass=group))";
                    using SearchResultCollection? results = search.FindAll();
                    if (results != null)
                    {
                        foreach (SearchResult result in results)
                        {
                            using DirectoryEntry entry = new(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                            // Each result is opened as its own DirectoryEntry, and the using
                            // declaration disposes it at the end of each loop pass.
                            ADGroupDetail groupDetail = ADGroupDetail.Get(entry);
                            groups.Add(groupDetail);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (breakOnError)
                    throw;
                // On failure, the groups collected so far are dropped, and only the exception is
                // returned.
                Logger.LogWarning(context, "Failed, but not breaking workflow. " + e.Message);
                return OperationResult<List<ADGroupDetail>>.FailedWithException(e);
            }

            return OperationResult<List<ADGroupDetail>>.SuccessfulWithResults(groups);
        }
        #endregion

        #region Private helpers
        /// <summary>
        /// When breakOnError is clear, this returns normally so the caller can build its own failed
        /// result.
        /// </summary>
        private static void MaybeThrowIfGroupNameNotProvided(bool breakOnError)
        {
            if (breakOnError)
            {
                throw new GenericExecutionException("No group name provided");
            }
        }

        /// <summary>
        /// Each backslash, asterisk, parenthesis or NUL is replaced by a backslash and two hex
        /// digits; every other character is copied unchanged. For example, "a*b" becomes "a\2ab".
        /// The backslash is escaped too, so a value that already holds an escape such as "\2a"
        /// becomes "\5c2a" and is matched literally. An empty value gives an empty string.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': escaped.Append(@"\5c"); break;
                    case '*': escaped.Append(@"\2a"); break;
                    case '(': escaped.Append(@"\28"); break;
                    case ')': escaped.Append(@"\29"); break;
                    case '\0': escaped.Append(@"\00"); break;
                    default: escaped.Append(ch); break;
                }
            }
            return escaped.ToString();
        }
        #endregion
    }
}
