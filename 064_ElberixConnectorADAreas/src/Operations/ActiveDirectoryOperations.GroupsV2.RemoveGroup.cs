/*
 * Deletes a group, but only after GetGroup has found it and GroupMembersCount reports no members.
 * Each refusal or error either throws, when breakOnError is set, or becomes a failed result. A
 * deletion that raises no error returns Success.
 */
using System;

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
            [DisplayName("Remove group")]
            [Description("Removes Group from Active Directory")]
            [HasSideEffects(true)]
            [Operation("88955EB7-2116-4E2E-83D6-FE8CCCF8BCD1")]
            [ODataAction]
            public OperationResult RemoveGroup(
                [InputParameter("B82A3485-F220-4BDC-96A5-FC536EFE4D9E", 0)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")]
                RemoveGroupInput input,
                [InputParameter("C1739995-BB1F-4FD4-A027-2B950A1E53A5", 0)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
                [ParameterDisplayName("Break workflow on error")]
                bool breakOnError = false
            )
            {
                // A failed lookup stops here, before the try block, and GetGroup's own error
                // message becomes the exception text or the failed-result message.
                var prinicpalResult = GetGroup(new() { GroupName = input.GroupName }, false);

                if (prinicpalResult.HasFailed)
                {
                    if (breakOnError)
                    {
                        throw new GenericExecutionException(prinicpalResult.ErrorMessage);
                    }

                    return OperationResult.FailedWithErrorMessage(prinicpalResult.ErrorMessage);
                }

                try
                {
                    var countGroupMembers = GroupMembersCount(input.GroupName);

                    // A group with one or more members is never deleted, because this count is
                    // checked before any delete is attempted.
                    if (countGroupMembers > 0)
                    {
                        var message = "Group cannot be deleted because it has members.";

                        if (breakOnError)
                        {
                            // This throw sits inside the try, so the catch below rethrows it
                            // unchanged, since breakOnError is true.
                            throw new GenericExecutionException(message);
                        }

                        return OperationResult.FailedWithErrorMessage(message);
                    }

                    // The group is fetched a second time for the delete; if Results is null,
                    // Delete is skipped and the method still reports Success.
                    var userPrincipal = GetGroup(new() { GroupName = input.GroupName }, false).Results;

                    userPrincipal?.Delete();
                }
                catch (Exception ex)
                {
                    if (breakOnError)
                    {
                        throw;
                    }

                    Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");
                    return OperationResult.FailedWithException(ex);
                }

                return OperationResult.Success;
            }
        }
    }
}
