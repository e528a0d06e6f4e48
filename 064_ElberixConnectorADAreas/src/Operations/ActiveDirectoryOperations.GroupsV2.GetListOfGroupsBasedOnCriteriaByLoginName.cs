/*
 * Lists the groups under SearchRoot whose sAMAccountName contains a given text, with the LDAP
 * server doing the match instead of the code filtering in memory. The method builds the filter,
 * and the caller's "Results" output parameter sets the size limit and the attributes. Each hit is
 * then rebound with the LDAP credentials and turned into an ADGroupDetail. On error it rethrows
 * when breakOnError is set; otherwise it logs a warning and returns a failed result.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;

using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class GroupsV2
        {
            [DisplayName("Get list of groups based on criteria by login name")]
            [Description("Gets the name of the list of groups based on criteria by login (SAMAccountName).")]
            [HasSideEffects(false)]
            [Operation("22C1AA9B-C845-4970-8C15-118AF332CC20")]
            [ODataAction]
            [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]

            public OperationResult<List<ADGroupDetail>> GetListOfGroupsBasedOnCriteriaByLoginName(
                [InputParameter("CD98D3B9-3FBB-4F55-9ABB-499EF36A5AC1", 0)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")]
                GetListOfGroupsBasedOnCriteriaByLoginNameInput input,
                [InputParameter("0E5DFC33-50B3-4E9F-B3D2-6A750B092BA9", 1)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
                [ParameterDisplayName("Break workflow on error")]
                bool breakOnError = false
            )
            {
                List<ADGroupDetail> groups = new List<ADGroupDetail>();

                using var ouSearcher = new DirectorySearcher(SearchRoot);
                try
                {
                    // Only the exact empty string drops the name clause and lists all groups; any
                    // other value, whitespace included, goes into the wildcard filter.
                    if (input.Criteria == "")
                    {
                        ouSearcher.Filter = "(&(objectClass=group))";
                    }
                    else
                    {
                        // The criterion is escaped and wrapped in * on both sides, so "hr" yields
                        // (&(objectClass=group)(sAMAccountName=*hr*)) and matches names containing
                        // hr anywhere.
                        ouSearcher.Filter = "(&(objectClass=group)(sAMAccountName=*" + EscapeLdapFilterValue(input.Criteria) + "*))";
                    }

                    var output = context.OutputParameters?.FirstOrDefault()?["Results"];

                    if (output != null)
                    {
                        // -1 means the caller set no limit; 0 and above are passed to SizeLimit
                        // unchanged.
                        if (output.RowLimit > -1)
                        {
                            ouSearcher.SizeLimit = output.RowLimit;
                        }

                        if (output.ComplexContent != null)
                        {
                            // PropertiesToLoad is filled only when some field is omitted, so by
                            // default all attributes come back.
                            if (output.ComplexContent.Any(cc => cc.Omitted == true))
                            {
                                ouSearcher.PropertiesToLoad.AddRange(output.ComplexContent.Where(c => c.Omitted == false).Select(c => c.Name).ToArray());
                            }
                        }
                    }

                    using var results = ouSearcher.FindAll();

                    if (results != null)
                    {
                        foreach (SearchResult aDResult in results)
                        {
                            using DirectoryEntry aDEntry = new DirectoryEntry(aDResult.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                            // Every search hit is added without further filtering, in the order
                            // the server returns them.
                            groups.Add(ADGroupDetail.Get(aDEntry));
                        }
                    }

                }
                catch (Exception ex)
                {
                    // With breakOnError the original exception propagates; otherwise any partial
                    // results are dropped and a failed result is returned.
                    if (breakOnError)
                    {
                        throw;
                    }

                    Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");
                    return OperationResult<List<ADGroupDetail>>.FailedWithException(ex);
                }

                return OperationResult<List<ADGroupDetail>>.SuccessfulWithResults(groups);
            }
        }
    }
}
