/*
 * Adds a POST action to UsersV2 that reports when a user's password expires. The input goes
 * through RunOperation to User.GetPasswordExpirationDate, and the string it yields is returned.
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
        /// Unlike the search and create actions, this lambda calls User.GetPasswordExpirationDate
        /// directly without await, and the result is a string, not a date value.
        /// </summary>
        [HttpPost("GetPasswordExpirationDate")]
        [ODataRoute]
        [MethodImplementationForConfigurator]
        [MethodInformation("9F39700A-EAE3-4AF1-B73D-EADC3C2B6196", DisplayName = "Get password expiration date",
            Description = "<p>Gets the password expiration date of a user.</p>")]
        [Metadata("Return type", "Returns the password expiration date (or 'never' if it has been set so) specified as local time (using the DateTime.ToLocalTime method).")]
        public ODataResult<string> GetPasswordExpirationDate(
            GetPasswordExpirationDateInput input) => RunOperation(input, x => User.GetPasswordExpirationDate(x));
    }
}
