/*
 * Reports whether a directory user with a given account name exists. It runs a subtree LDAP search
 * from the shared search root and treats any hit as true. A blank username fails before any
 * directory call. Search errors either propagate or become a logged failure result, depending on
 * breakOnError, which the attributes map from connector configuration.
 */
using System;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.ModelV2;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Shared.DesignTime.Model;
using static Elberix.Connector.ApiConnector.Shared.Metadata.Model.IteratorOptions;

namespace Elberix.Connector.AD.Areas.Operations
{
    public partial class ActiveDirectoryOperations
    {
        public partial class UsersV2
        {
            [Operation("10FB1BDA-5C75-45EA-9E03-3C8C2DCCA914")]
            [DisplayName("User exists (using DirectorySearcher)")]
            [Description("Checks if User exists in Active Directory using DirectorySearcher")]
            [HasSideEffects(false)]
            [AvailableIteratorOptions(IndependentOperations | ContinueOnError)]
            [DefaultIteratorOptions(IndependentOperations)]
            [ODataAction]
            public OperationResultPrimitive<bool> UserExists(
                [InputParameter("71E5F396-301D-4A9E-899E-A9CC8D7786BB", 0)][DefaultRuntimeMode(RuntimeMode.CustomRecordMapping)][ParameterDisplayName("Input")] UserExistsInput input,
                [ConfigurationMapping(nameof(ADConnectorConfiguration.ThrowOnError))]
                    [InputParameter("80E66300-58A7-4091-AF35-7ABD2508EC60", 2)]
                    [DefaultRuntimeMode(RuntimeMode.ConfigurationMapping)]
                    [ParameterDisplayName("Break workflow on error")] bool breakOnError = false)
            {
                // Null, empty and whitespace-only names are all rejected before the directory is
                // touched. The helper call comes first, so any exception it raises replaces the
                // failure result.
                if (string.IsNullOrWhiteSpace(input.Username))
                {
                    MaybeThrowIfUsernameNotProvided(breakOnError);
                    return OperationResultPrimitive<bool>.FailedWithErrorMessage("No username provided");
                }

                try
                {
                    using (DirectorySearcher searcher = new DirectorySearcher(SearchRoot))
                    {
                        // Matches user objects by account name, with the name passed through the
                        // escape helper before it is spliced into the filter text. Only existence
                        // matters, so FindOne is enough.
                        searcher.Filter = "(&(objectClass=user)(SAMAccountName=" + EscapeLdapFilterValue(input.Username) + "))";
                        searcher.SearchScope = SearchScope.Subtree;
                        var rec = searcher.FindOne();

                        return OperationResultPrimitive<bool>.SuccessfulWithResults(rec != null);
                    }
                }
                catch (Exception ex)
                {
                    // When breakOnError is true, the bare throw rethrows the original exception
                    // with its stack trace. Otherwise the error is logged as a warning and
                    // returned as a failed result.
                    if (breakOnError)
                    {
                        throw;
                    }

                    Logger.LogWarning(context, "Failed, but not breaking workflow. " + ex.Message);

                    return OperationResultPrimitive<bool>.FailedWithException(ex);
                }
            }
        }
    }
}
