/*
 * Obsolete user-to-group operations that forward each call to a new UserToGroupV2 built on the
 * same execution context. The username and group name are wrapped in the V2 input records, and the
 * V2 result is reduced to a plain bool.
 */
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Service.Core.Areas.Configuration;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Generators.API.OData;
using System.ComponentModel;
using Input = Elberix.Connector.Service.Core.Areas.Metadata.Attributes.InputParameterAttribute;
using Output = Elberix.Connector.Service.Core.Areas.Metadata.Attributes.OutputParameterAttribute;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.ApiConnector.Shared;
using System.DirectoryServices.AccountManagement;
using System.DirectoryServices;
using System.Linq;

namespace Elberix.Connector.AD.Areas.Operations;

public partial class ActiveDirectoryOperations
{
    /// <summary>
    /// Passes its context straight to the ActiveDirectoryOperations base and holds no state of its
    /// own, so every call depends only on its arguments and that context.
    /// </summary>
    [DisplayName("User → Group (obsolete)")]
    [Container("1A86EA8B-4B4D-4DA5-AC03-531328D75676", 11)]
    [Description("Methods concerning adding/removing user account to/from groups")]
    public class UserToGroup (Elberix.Connector.Service.Core.Areas.Execution.Model.ExecutionContext<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> context) : ActiveDirectoryOperations(context)
    {

        /// <summary>
        /// Takes the same two values as the V2 method, but as separate parameters instead of an
        /// input record.
        /// </summary>
        [DisplayName("Add user account to group")]
        [Operation("A7BBDBEF-A2B6-487B-8578-722631C66B53", 0)]
        [HasSideEffects(true)]
        [Description("Adds User to AD Group")]
        [Obsolete]
        public bool AddUserAccountToGroup (
            [Input("807FA953-640E-41D0-A5E8-806D60CF729F", 0), ParameterDisplayName("Username")] string userName,
            [Input("EFBC2F11-6B73-4FA0-863C-88C8ABF2122B", 0), ParameterDisplayName("Group name")] string groupName)
        {
            
            // A failed V2 result becomes false, and any other result returns its Results value, so
            // a caller cannot tell a failure from a false result.
            return new UserToGroupV2(context).AddUserAccountToGroup(new UserToGroupV2.AddUserAccountToGroupInput(userName, groupName), false) switch
            {
                { HasFailed: true } => false,
                var result => result.Results
            };
        }

        /// <summary>
        /// Mirrors AddUserAccountToGroup, but forwards to the V2 removal method.
        /// </summary>
        [DisplayName("Remove user account from group")]
        [Operation("E6C8BC07-3F9D-43B5-822B-A4E734302999", 0)]
        [HasSideEffects(true)]
        [Description("Removes User from AD Group")]
        [Obsolete]
        public bool RemoveUserAccountFromGroup (
            [Input("7DE26630-CD6F-4128-A888-D88F2CDAD9DD", 0), ParameterDisplayName("Username")] string userName,
            [Input("BB470530-42F1-460C-8691-E164AF42FFE7", 0), ParameterDisplayName("Group name")] string groupName)
        {

            // Each call creates its own UserToGroupV2 instance and applies the same
            // failure-to-false mapping as the add path.
            return new UserToGroupV2(context).RemoveUserAccountFromGroup(new UserToGroupV2.RemoveUserAccountFromGroupInput(userName, groupName), true) switch
            {
                { HasFailed: true } => false,
                var result => result.Results
            };
        }
    }
}
