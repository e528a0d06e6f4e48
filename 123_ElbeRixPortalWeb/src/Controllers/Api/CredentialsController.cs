/*
 * Fetches a user's credentials for an environment from a configured remote endpoint and returns
 * them deserialized from the JSON response.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using Newtonsoft.Json;
using ElbeRix.Portal.Web.Misc;
using ElbeRix.Portal.Web.Models;

namespace ElbeRix.Portal.Web.Controllers.Api
{
    public class CredentialsController : ApiController
    {
        public async System.Threading.Tasks.Task<IEnumerable<CredentialViewModel>> GetCredentials(string userName, string environment)
        {
            using (var client = new HttpClient())
            {
                // GetStringAsync throws HttpRequestException on a non-success status, so no
                // partial list is returned.
                var response = await client.GetStringAsync(string.Format("{0}?userName={1}&environment={2}", WebConfiguration.FlowCredentialsFullApiPath, userName, environment));
                return JsonConvert.DeserializeObject<IList<CredentialViewModel>>(response);
            }
        }
    }
}
