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
        /// Gets the properties of a user or an error message depending on the request that was made.
        /// </summary>
        /// <param name="Username">User logon name (without domain specification).</param>
        /// <param name="PropertyName">Property name.</param>
        public record struct GetUserPropertyInput(
            string? Username,
            string? PropertyName);
    }
}
