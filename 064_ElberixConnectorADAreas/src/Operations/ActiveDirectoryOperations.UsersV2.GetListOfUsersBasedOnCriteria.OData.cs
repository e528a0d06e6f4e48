/*
 * Exposes a user search as an OData POST action on the nested UsersV2 operations class. The
 * request body is handed to the shared RunOperation helper, which runs the User search with that
 * input.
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
        /// The lambda awaits User.GetListOfUsersBasedOnCriteria, so RunOperation gets an
        /// asynchronous delegate even though this method is not itself async.
        /// </summary>
        [HttpPost("GetListOfUsersBasedOnCriteria")]
        [ODataRoute]
        [MethodImplementationForConfigurator]
        [MethodInformation("9C5824F0-8F00-4070-8D40-BAD7E422729D", DisplayName = "Get list of users based on criteria",
            Description = "<p>Returns a list of user accounts based on the search criteria provided (wildcards can be used).</p>")]
        [Metadata("Return type", "Returns an ODataQueryContractResult containing UserAccountProperties for all users that met the search criteria.")]
        public ODataResult<ODataQueryContractResult<UserAccountProperties>> GetListOfUsersBasedOnCriteria(
            GetListOfUsersBasedOnCriteriaInput input) => RunOperation(input, async x => await User.GetListOfUsersBasedOnCriteria(x));
    }
}
