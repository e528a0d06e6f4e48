/*
 * Searches the directory under SearchRoot for group objects, optionally narrowed by the
 * userAccountControl flag. Each hit is rebound as a DirectoryEntry with the LDAP credentials,
 * turned into an ADGroupDetail, and kept if it matches a free-text criterion checked in memory.
 * The row limit and the returned attributes come from the caller's "Results" output parameter in
 * context. A failure either rethrows or becomes a failed result, depending on breakOnError.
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
            [DisplayName("Get list of groups based on criteria")]
            [Description("Gets groups that meet certain criteria")]
            [HasSideEffects(false)]
            [Operation("F33E669B-AEEC-4BC1-AE6D-4A58116C22E5")]
            [ODataAction]

            [AvailableIteratorOptions(IteratorOptions.IndependentOperations | IteratorOptions.ContinueOnError)]
            [DefaultIteratorOptions(IteratorOptions.IndependentOperations)]
            public OperationResult<List<ADGroupDetail>> GetListOfGroupsBasedOnCriteria(
                [InputParameter("F329B553-2BC0-4263-9D16-E4237E8B1BFD", 0)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")]
                GetListOfGroupsBasedOnCriteriaInput input,
                [InputParameter("14988C6B-1502-46A9-8290-7A9FF6FA8581", 2)]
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
                    // OnlyEnabled has three states: true negates the userAccountControl bit-2
                    // clause, false requires that clause, and null drops it so every group is
                    // returned.
                    ouSearcher.Filter = input.OnlyEnabled == true ? "(&(objectClass=group)(!(userAccountControl:1.2.840.113556.1.4.803:=2)))" : input.OnlyEnabled == false ? "(&(objectClass=group)(userAccountControl:1.2.840.113556.1.4.803:=2))" : "(&(objectClass=group))";

                    var output = context.OutputParameters?.FirstOrDefault()?["Results"];

                    if (output != null)
                    {
                        // A RowLimit of -1 leaves the searcher's SizeLimit untouched; any value
                        // from 0 up, such as 50, is copied as-is and caps how many results come
                        // back.
                        if (output.RowLimit > -1)
                        {
                            ouSearcher.SizeLimit = output.RowLimit;
                        }

                        if (output.ComplexContent != null)
                        {
                            // Attributes are narrowed only when at least one field is marked
                            // omitted; otherwise PropertiesToLoad stays empty and the search
                            // returns all attributes.
                            if (output.ComplexContent.Any(cc => cc.Omitted == true))
                            {
                                ouSearcher.PropertiesToLoad.AddRange(output.ComplexContent.Where(c => c.Omitted == false).Select(c => c.Name).ToArray());
                            }
                        }
                    }

                    using var results = ouSearcher.FindAll();

                    foreach (SearchResult aDResult in results)
                    {
                        using DirectoryEntry aDEntry = new DirectoryEntry(aDResult.Path, Credentials.LDAPUser, Credentials.LDAPPassword);
                        // ADGroupDetail.Get reads the entry here, before the using declaration
                        // disposes it at the end of this iteration.
                        var outputGroup = ADGroupDetail.Get(aDEntry);

                        // A null or empty Criteria keeps every group. Otherwise the match is a
                        // case-insensitive substring test on login name, description and email, so
                        // "Sales" keeps a group whose login is "emea-sales".
                        if (string.IsNullOrEmpty(input.Criteria))
                        {
                            groups.Add(outputGroup);
                        }
                        else if (outputGroup.LoginName.ToLower().Contains(input.Criteria.ToLower()) ||
                            outputGroup.Description.ToLower().Contains(input.Criteria.ToLower()) ||
                            outputGroup.EmailAddress.ToLower().Contains(input.Criteria.ToLower()))
                        {
                            groups.Add(outputGroup);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A bare throw keeps the original stack. When the workflow is not broken, any
                    // groups gathered before the error are discarded and only the failure is
                    // returned.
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
