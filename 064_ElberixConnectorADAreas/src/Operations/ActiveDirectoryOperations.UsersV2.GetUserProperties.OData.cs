/*
 * Adds a POST action to UsersV2 that fetches one user's properties through RunOperation and
 * User.GetUserProperties. It returns them in the same ODataQueryContractResult wrapper that the
 * search action uses.
 */
using System.ComponentModel;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.ApiConnector.Shared;
using Microsoft.AspNetCore.Mvc;

namespace Elberix.Connector.AD.Areas.Operations;

public partial class ActiveDirectoryOperations
{
    public partial class UsersV2 : ActiveDirectoryOperations
    {
        /// <summary>
        /// As in the password expiration action, the lambda passes the input straight to
        /// User.GetUserProperties without awaiting.
        /// </summary>
        [HttpPost("GetUserProperties")]
        [ODataRoute]
        [MethodImplementationForConfigurator]
        [MethodInformation("1C3648BA-BE11-44E8-8740-DD14E38A5009", DisplayName = "Get user properties",
            Description = "<p>Gets the user properties of a user.</p>")]
        [Metadata("OData return type", "Returns an ODataQueryContractResult containing UserAccountProperties for the requested user.")]
        public ODataResult<ODataQueryContractResult<UserAccountProperties>> GetUserProperties(
            GetUserPropertiesInput input) => RunOperation(input, x => User.GetUserProperties(x));
    }
}
