/*
 * Reads role and login data from the flow server over HTTP. Each method appends an endpoint name
 * to the configured server address and sends a GET with the session key and a configured token as
 * headers. It deserializes the JSON body into a FlowServerResponse wrapper and returns only its
 * Result.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Portal;
using NServiceKit.Text;

namespace ElbeRix.Portal.Services.Access
{
    public class UsersAccessService : IUsersAccessService
    {
        public IEnumerable<SharedRoleTree> GetRoles(Guid sittingKey)
        {
            // This is plain concatenation, so the configured address must already end with the
            // separator the endpoint name needs.
            var url = $"{CommonWebConfiguration.FlowServerAddress}PortalUsersAccessGetRoles";
            var response = url.GetJsonFromUrl(webReq =>
            {
                // The session key is sent in the default Guid string form: 32 hex digits with
                // hyphens.
                webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
                webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
            }).FromJson<FlowServerResponse<IEnumerable<SharedRoleTree>>>();

            // No other field of the wrapper is inspected; whatever Result was deserialized,
            // including null, reaches the caller.
            return response.Result;
        }

        public IEnumerable<SharedPortalUserLogin> GetUserLogins(Guid sittingKey)
        {
            var url = $"{CommonWebConfiguration.FlowServerAddress}PortalUsersAccessGetUserLogins";
            var response = url.GetJsonFromUrl(webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
                webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
            }).FromJson<FlowServerResponse<IEnumerable<SharedPortalUserLogin>>>();

            return response.Result;
        }

        public IEnumerable<SharedRoleTree> GetAllRolesTreesDividedIntoSections(Guid sittingKey)
        {
            var url = $"{CommonWebConfiguration.FlowServerAddress}PortalUsersAccessGetAllRolesTreesDividedIntoSections";

            var response = url.GetJsonFromUrl(webReq =>
            {
                webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
                webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
            }).FromJson<FlowServerResponse<IEnumerable<SharedRoleTree>>>();

            return response.Result;
        }
    }
}
