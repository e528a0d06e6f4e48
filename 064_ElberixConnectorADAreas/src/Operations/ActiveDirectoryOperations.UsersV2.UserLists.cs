/*
 * Runs read-only Active Directory queries that return user details, either for every user account
 * under the search root or for the members of one group found by its SAMAccountName. Each
 * operation builds a DirectorySearcher on the shared SearchRoot, binds the matches with the shared
 * LDAP credentials and turns each entry into an ADUserDetail, in some operations adding property
 * values read through ADProperties.GetProperty. The three group operations share one path: check
 * the group name, find the group, enumerate its members, then map each member. Failures are
 * handled the same way in all four: with breakOnError the exception reaches the caller, otherwise
 * a warning is logged and a failed OperationResult is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.Linq;
using System.Text;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.AD.Areas.Operations.ModelV2;
using ADUserDetail = Elberix.Connector.AD.Areas.Operations.ModelV2.ADUserDetail;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Generators.API.OData;

namespace Elberix.Connector.AD.Areas.Operations;

public partial class ActiveDirectoryOperations
{
    public partial class UsersV2 : ActiveDirectoryOperations
    {
        /// <summary>
        /// Lists all user accounts under SearchRoot, in the order the search returns them. The
        /// caller's first output parameter can shape the search: its RowLimit caps how many users
        /// come back, and its non-omitted ComplexContent columns limit the attributes the search
        /// loads.
        /// </summary>
        [OperationAttribute("7F4B2994-D5A6-4A4E-9804-0DF81F3AC9A5")]
        [HasSideEffects(false)]
        [DisplayName("Get users")]
        [Description("Get Users from Active Directory")]
        [ODataAction]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        public OperationResult<List<ADUserDetail>> GetUsers(
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
            [InputParameter("AD75C9D0-0A43-4C31-B4A0-29B35BF99441")]
            [ParameterDisplayName("Break workflow on error")] bool breakOnError = false)
        {
            var users = new List<ADUserDetail>();

            try
            {
                using var ds = new DirectorySearcher(SearchRoot); // Search from root
                ds.SearchScope = SearchScope.Subtree; // To avoid search on provided DN
                // FirstOrDefault together with ?[] yields null when there are no output
                // parameters, and then neither a row limit nor an attribute restriction is
                // applied.
                var resultsParameter = context.OutputParameters.FirstOrDefault()?["Results"];
                if (resultsParameter is not null)
                {
                    // -1 means no limit here; any other value, 0 included, goes to SizeLimit.
                    // RowLimit 50 caps the search at 50 users, while 0 leaves the server's default
                    // limit in force.
                    if (resultsParameter.RowLimit > -1)
                    {
                        ds.SizeLimit = resultsParameter.RowLimit;
                    }

                    // Attributes are narrowed only when at least one column is omitted. With none
                    // omitted, PropertiesToLoad stays empty and DirectorySearcher loads all
                    // attributes. With columns mail, title and department and title omitted, only
                    // mail and department are loaded.
                    if (resultsParameter.ComplexContent is not null && resultsParameter.ComplexContent.Any(cc => cc.Omitted))
                    {
                        ds.PropertiesToLoad
                            .AddRange(resultsParameter
                                .ComplexContent
                                .Where(c => !c.Omitted)
                                .Select(c => c.Name)
                                .ToArray());
                    }
                }

                // Requiring both objectCategory=person and objectClass=user keeps user accounts
                // but excludes computer accounts (class user, category computer) and contacts
                // (category person, class contact).
                ds.Filter = "(&(objectCategory=person)(objectClass=user))";
                    
                // SearchResultCollection holds unmanaged resources, so the using declaration
                // disposes it when the method leaves the try block.
                using var results = ds.FindAll();

                if (results is not null)
                {
                    foreach (SearchResult result in results)
                    {
                        // Each hit is bound again as a DirectoryEntry with the shared LDAP
                        // credentials, and the user detail is read from that entry rather than
                        // from the SearchResult. The entry is disposed at the end of each
                        // iteration.
                        using var entry = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                        users.Add(ADUserDetail.Get(entry));
                    }
                }
            }
            catch (Exception ex)
            {
                // throw; rethrows with the original stack trace. Without breakOnError the failure
                // becomes a warning and a failed result, and any users collected so far are
                // dropped.
                if (breakOnError)
                {
                    throw;
                }

                Logger.LogWarning(
                    context,
                    $"Failed, but not breaking workflow. {ex.Message}");

                return OperationResult<List<ADUserDetail>>.FailedWithException(ex);
            }

            return OperationResult<List<ADUserDetail>>.SuccessfulWithResults(users);
        }

        /// <summary>
        /// Finds a group by SAMAccountName and returns its members as user details, sorted by
        /// LoginName.
        /// </summary>
        [OperationAttribute("350CB503-D682-44C6-A57A-067029547DEC")]
        [HasSideEffects(false)]
        [DisplayName("Get users for group")]
        [Description("Get all Users for given Group")]
        [ODataAction]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        public OperationResult<List<ADUserDetail>> GetUsersForGroup(
            [InputParameter("99C9107E-12C8-408A-A29B-0D61807BB043")]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            GetUsersForGroupInput input,
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
            [InputParameter("316F2248-2CCF-4650-822B-0DE591C9296D", 2)]
            [ParameterDisplayName("Break workflow on error")] bool breakOnError = false)
        {
            // Blank or whitespace-only names are rejected before any directory call, using the
            // same breakOnError choice as the catch block below.
            if (string.IsNullOrWhiteSpace(input.GroupName))
            {
                if (breakOnError)
                {
                    throw new GenericExecutionException("No group provided");
                }

                return OperationResult<List<ADUserDetail>>.
                    FailedWithErrorMessage("No group provided");
            }

            try
            {
                using var ds = new DirectorySearcher(SearchRoot); // Search from root
                // The group name passes through EscapeLdapFilterValue before it goes into the
                // filter string.
                ds.Filter = $"(&(objectClass=group)(SAMAccountName={EscapeLdapFilterValue(input.GroupName)}))";
                // FindOne returns the first matching group, or null when no group has that
                // SAMAccountName.
                var result = ds.FindOne();

                if (result is not null)
                {
                    using var entry = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                    // Invoke calls the ADSI members method on the group, which returns an
                    // enumeration of native member objects. The empty array means the call takes
                    // no arguments.
                    var members = entry.Invoke("members", []);
                    var users = new List<ADUserDetail>();
                    foreach (var member in (IEnumerable)members!)
                    {
                        // This constructor wraps the native member object directly, so no path or
                        // credentials are passed here.
                        using var de = new DirectoryEntry(member);
                        var user = ADUserDetail.Get(de);
                        users.Add(user);
                    }

                    // Only this operation sorts by LoginName; the two property operations below
                    // keep the order in which members are enumerated.
                    return OperationResult<List<ADUserDetail>>
                        .SuccessfulWithResults(users
                            .OrderBy(a => a.LoginName)
                            .ToList());
                }

                // Reached only when FindOne found no group. When breakOnError is set, this
                // exception is caught by the catch block below and rethrown unchanged by throw;.
                if (breakOnError)
                {
                    throw new GenericExecutionException($"Group '{input.GroupName}' not found");
                }

                return OperationResult<List<ADUserDetail>>.
                    FailedWithErrorMessage($"Group '{input.GroupName}' not found");
            }
            catch (Exception ex)
            {
                if (breakOnError)
                {
                    throw;
                }

                Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");

                return OperationResult<List<ADUserDetail>>
                    .FailedWithException(ex);
            }
        }


        /// <summary>
        /// Uses the same group lookup and member loop as GetUsersForGroup, but for each member
        /// returns its LoginName paired with the value of one named property.
        /// </summary>
        [OperationAttribute("BBF18D23-A63A-418A-8783-CA5F1B95BA7C")]
        [HasSideEffects(false)]
        [DisplayName("Get all properties for users in group")]
        [Description("Get property values for users in group, property names are separated by provided delimiter." +
                     " Returns empty list if any errors occurs."
        )]
        [ODataAction]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        public OperationResult<List<ADUserWithProperty>> GetPropertyForUsersInGroup(
            [InputParameter("4531FF78-56AB-473B-94FD-54E2C7311071")]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            GetPropertyForUsersInGroupInput input,
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
            [InputParameter("04FFE78E-CC06-43C8-8791-544763ECC406", 2)]
            [ParameterDisplayName("Break workflow on error")] bool breakOnError = false)
        {
            if (string.IsNullOrWhiteSpace(input.GroupName))
            {
                if (breakOnError)
                {
                    throw new GenericExecutionException("No group provided");
                }

                return OperationResult<List<ADUserWithProperty>>.
                    FailedWithErrorMessage("No group provided");
            }

            try
            {
                using var ds = new DirectorySearcher(SearchRoot); // Search from root
                ds.Filter = $"(&(objectClass=group)(SAMAccountName={EscapeLdapFilterValue(input.GroupName)}))";
                var result = ds.FindOne();

                if (result is not null)
                {
                    using var entry = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                    var members = entry.Invoke("members", []);
                    var props = new List<ADUserWithProperty>();
                    foreach (var member in (IEnumerable)members!)
                    {
                        using var de = new DirectoryEntry(member);
                        var user = ADUserDetail.Get(de);
                        // PropertyName is returned exactly as the caller gave it. The value is
                        // whatever ADProperties.GetProperty returns for that name on the member's
                        // entry.
                        var prop = new ADUserWithProperty()
                        {
                            LoginName = user.LoginName,
                            PropertyName = input.PropertyName,
                            PropertyValue = ADProperties.GetProperty(de, input.PropertyName)
                        };
                        props.Add(prop);
                    }

                    return OperationResult<List<ADUserWithProperty>>
                        .SuccessfulWithResults(props);
                }

                if (breakOnError)
                {
                    throw new GenericExecutionException($"Group '{input.GroupName}' not found");
                }

                return OperationResult<List<ADUserWithProperty>>.
                    FailedWithErrorMessage($"Group '{input.GroupName}' not found");
            }
            catch (Exception ex)
            {
                // Records for members mapped before the failure are dropped, so the caller gets
                // either the full list or a failed result.
                if (breakOnError)
                {
                    throw;
                }

                Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");

                return OperationResult<List<ADUserWithProperty>>
                    .FailedWithException(ex);
            }
        }
        
        /// <summary>
        /// Like GetPropertyForUsersInGroup, but reads several properties named in one delimited
        /// string. It returns one record per member, with the values joined by the same delimiter.
        /// </summary>
        [OperationAttribute("71C593FB-1698-47EC-A44B-B30348F67006")]
        [HasSideEffects(false)]
        [DisplayName("Get property values for users in group")]
        [Description("Get property values for users in group, property names are separated by provided delimiter." +
                     "  Returns empty list if any errors occurs."
        )]
        [ODataAction]
        [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
        [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
        public OperationResult<List<ADUserWithProperties>> GetPropertyForUsersInGroupExt(
            [InputParameter("FB3A52E7-C41A-42B9-BCFB-5D320C2394D9", 1)]
            [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
            [ParameterDisplayName("Input")]
            GetPropertyForUsersInGroupExtInput input,
            [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
            [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
            [InputParameter("42AD4B15-7CA6-4DBC-9761-65B9DF91BFFA", 2)]
            [ParameterDisplayName("Break workflow on error")] bool breakOnError = false)
        {
            if (string.IsNullOrWhiteSpace(input.GroupName))
            {
                if (breakOnError)
                {
                    throw new GenericExecutionException("No group provided");
                }

                return OperationResult<List<ADUserWithProperties>>.
                    FailedWithErrorMessage("No group provided");
            }

            try
            {
                using var ds = new DirectorySearcher(SearchRoot); // Search from root
                ds.Filter = $"(&(objectClass=group)(SAMAccountName={EscapeLdapFilterValue(input.GroupName)}))";
                var result = ds.FindOne();

                if (result is not null)
                {
                    using var entry = new DirectoryEntry(result.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                    var members = entry.Invoke("members", []);
                    var props = new List<ADUserWithProperties>();
                    foreach (var member in (IEnumerable)members!)
                    {
                        using var de = new DirectoryEntry(member);
                        var user = ADUserDetail.Get(de);
                        // RemoveEmptyEntries drops empty names, so 'mail;;title;' with delimiter
                        // ';' yields two names. An empty PropertyNames yields none, and then
                        // PropertyValues is an empty string.
                        var propNames = input.PropertyNames.Split(new []{input.Delimiter}, StringSplitOptions.RemoveEmptyEntries);
                        // PropertyNames keeps the raw input string, not the split list, so the
                        // names sent back still include any empty entries that were skipped when
                        // reading values.
                        var prop = new ADUserWithProperties(){
                            LoginName = user.LoginName
                            ,PropertyNames = input.PropertyNames
                            ,Delimiter = input.Delimiter
                        };

                        var propsValues = new StringBuilder();
                        
                        // Values are appended in name order, with the delimiter between them but
                        // not after the last one. Names 'mail;title' on a member whose values are
                        // v1 and v2 give 'v1;v2'.
                        for (var i=0; i < propNames.Length;i++)
                        {
                            var propertyName = propNames[i];
                            propsValues.Append(ADProperties.GetProperty(de, propertyName));
                            if (i < propNames.Length - 1)
                            {
                                propsValues.Append(input.Delimiter);
                            }
                        }
                        prop.PropertyValues = propsValues.ToString();
                        props.Add(prop);
                    }

                    return OperationResult<List<ADUserWithProperties>>
                        .SuccessfulWithResults(props);
                }

                // As in the other group operations, this throw passes through the catch block
                // below, which rethrows it.
                if (breakOnError)
                {
                    throw new GenericExecutionException($"Group '{input.GroupName}' not found");
                }

                return OperationResult<List<ADUserWithProperties>>.
                    FailedWithErrorMessage($"Group '{input.GroupName}' not found");
            }
            catch (Exception ex)
            {
                // Any records built before the failure are dropped, and the result carries only
                // the exception.
                if (breakOnError)
                {
                    throw;
                }

                Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");

                return OperationResult<List<ADUserWithProperties>>
                    .FailedWithException(ex);
            }
        }

    }
}
