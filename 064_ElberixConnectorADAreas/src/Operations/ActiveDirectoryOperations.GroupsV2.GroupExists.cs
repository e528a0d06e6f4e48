/*
 * Reports whether a group with an exact sAMAccountName exists under SearchRoot. A blank name is
 * rejected up front; otherwise a single-result LDAP search runs, and whether it found anything
 * becomes the boolean result.
 */
using System;
using System.DirectoryServices;

using Elberix.Connector.AD.Areas.Configuration.Model;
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
            [DisplayName("Group exists")]
            [Description("Checks if Group exists in Active Directory")]
            [HasSideEffects(false)]
            [Operation("84C8637F-96A3-42A0-80B5-4EAAF11C2BCD")]
            [ODataAction]
            public OperationResultPrimitive<bool> GroupExists(
                [InputParameter("9994E48F-7D9E-4E99-BB10-74692202097A", 0)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")]
                GroupExistsInput input,
                [InputParameter("592D2851-1956-4B4C-884B-DFEBD048457B", 1)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
                [ParameterDisplayName("Break workflow on error")]
                bool breakOnError = false
            )
            {
                // Null, empty and whitespace-only names never reach the directory.
                // MaybeThrowIfGroupNameNotProvided is handed breakOnError, and if it returns, a
                // failed result with a fixed message follows.
                if (string.IsNullOrWhiteSpace(input.GroupName))
                {
                    MaybeThrowIfGroupNameNotProvided(breakOnError);
                    return OperationResultPrimitive<bool>.FailedWithErrorMessage("No group name provided");
                }

                using var ouSearcher = new DirectorySearcher(SearchRoot);
                try
                {
                    // No wildcards are added, so "Admins" matches only a group named exactly
                    // Admins; the name is escaped before it is embedded.
                    ouSearcher.Filter = "(&(objectClass=group)(SAMAccountName=" + EscapeLdapFilterValue(input.GroupName) + "))";

                    var result = ouSearcher.FindOne();

                    // A missing group is a successful false, not a failure; only exceptions from
                    // the search itself lead to the catch block.
                    return OperationResultPrimitive<bool>.SuccessfulWithResults(result != null);
                }
                catch (Exception ex)
                {
                    // When the workflow is not broken, the exception message is logged as a
                    // warning and also returned inside a failed result.
                    if (breakOnError)
                    {
                        throw;
                    }

                    Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");
                    return OperationResultPrimitive<bool>.FailedWithException(ex);
                }
            }

        }
    }
}
