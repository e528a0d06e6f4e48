/*
 * Updates an existing group by copying the input fields into a fresh ADGroupDetail and passing it,
 * together with its LoginName, to SetPropertiesForGroup. That call reports problems as a message
 * string rather than an exception. A message that is not blank is turned into either a
 * GenericExecutionException or a failed result, according to breakOnError.
 */
using System;

using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;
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
            [DisplayName("Update group")]
            [Description("Updates Active Directory Group")]
            [HasSideEffects(true)]
            [Operation("58B9F790-70C5-4EEB-B9E2-C0E4ABFC1780")]
            [ODataAction]
            public OperationResult UpdateGroup(
               [InputParameter("A79185CF-FC98-47CD-B224-B0FBAADAC315", 0)]
                [DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)]
                [ParameterDisplayName("Input")]
                UpdateGroupInput input,
               [InputParameter("667CC93A-CB47-470B-9D87-34A4E3069B0E", 0)]
                [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
                [ParameterDisplayName("Break workflow on error")]
                bool breakOnError = false
            )
            {
                // The detail object starts empty and is filled only from input, so every listed
                // field, including ones the caller left null, is handed to SetPropertiesForGroup.
                var aDGroupDetail = new ADGroupDetail();

                try
                {
                    aDGroupDetail.LoginName = input.LoginName;
                    aDGroupDetail.EmailAddress = input.EmailAddress;
                    // The input's ManageByName maps onto the detail's ManagedByName.
                    aDGroupDetail.ManagedByName = input.ManageByName;
                    aDGroupDetail.GroupType = input.GroupType;
                    aDGroupDetail.SecurityGroup = input.SecurityGroup;
                    // Description is taken from input.Description.
                    aDGroupDetail.Description = input.Description;
                    aDGroupDetail.Notes = input.Notes;
                }
                catch (Exception ex)
                {
                    // This catch covers only the copying step; an exception thrown by
                    // SetPropertiesForGroup below is not caught here and propagates whatever
                    // breakOnError says.
                    if (breakOnError)
                    {
                        throw;
                    }

                    Logger.LogWarning(context, $"Failed, but not breaking workflow. {ex.Message}");
                    return OperationResult.FailedWithException(ex);
                }

                var errorMessage = SetPropertiesForGroup(aDGroupDetail.LoginName, aDGroupDetail);

                // A null, empty or whitespace message counts as success; any other text is treated
                // as the failure reason.
                if (string.IsNullOrWhiteSpace(errorMessage))
                {
                    return OperationResult.Success;
                }

                if (breakOnError)
                {
                    throw new GenericExecutionException(errorMessage);
                }

                return OperationResult.FailedWithErrorMessage(errorMessage);
            }
        }
    }
}
