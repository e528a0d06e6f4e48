/*
 * Keeps an obsolete, string-returning user-activation operation that forwards to UsersV2 and
 * flattens its structured result into a single string.
 */
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using System.ComponentModel;

namespace Elberix.Connector.AD.Areas.Operations;
public partial class ActiveDirectoryOperations
{
    /// <summary>
    /// Methods for managing Users
    /// </summary>
    public partial class Users : ActiveDirectoryOperations
    {
        /// <summary>
        /// Only passes the execution context to the base class, and the operation below reuses that
        /// context to build UsersV2.
        /// </summary>
        public Users(ExecutionContext<ADConnectorConfiguration> context) : base(context)
        {
        }

        /// <summary>
        /// Activates or deactivates an Active Directory user account
        /// </summary>
        [Obsolete]
        [Operation("5181E532-08E9-409A-92C5-40184CC00589")]
        [DisplayName("Activate or deactivate user account")]
        [Description("Activates or deactivates an Active Directory User Account")]
        [HasSideEffects(true)]
        public string ActivateUserAccount([InputParameter("AAC58DF6-2AA3-4B5F-A29F-41C936367B15")] [ParameterDisplayName("Username")]   string userName,
                                          [InputParameter("68096D49-4501-4B64-9A63-CEEE784410F7")] [ParameterDisplayName("Enable")]     bool enable)
        {
            // Builds a fresh UsersV2 on each call from the same context and packs both arguments
            // into its input record.
            var result =  new UsersV2(context).ActivateUserAccount(new UsersV2.ActivateUserAccountInput( userName, enable));
            if(result.HasFailed) 
            {
                // Failure reaches the caller only through the return value, as the error message
                // text, and not as an exception.
                return result.ErrorMessage;
            }
            // An empty string is the success signal for this operation.
            return string.Empty;
        }
    }
}
