using System;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Diagnostics
{
    [Route("api/diagnostics")]
    public class DiagnosticsController : ControllerBase
    {
        protected readonly RestClient _restClient;

        public DiagnosticsController(RestClient restClient)
        {
            _restClient = restClient ?? throw new ArgumentNullException(nameof(restClient));
        }

        [HttpGet]
        public IActionResult Get()
        {
            return Ok();
        }

        [HttpPost("proxy")]
        public async System.Threading.Tasks.Task<Elberix.Flow.Client.Portal2.Web.Api.Models.Diagnostics.DiagnosticsResult> Proxy([FromBody] Models.Diagnostics.DiagnosticsRequest r)
        {
            var request = new RestRequest(r.url);
            var rs = await _restClient.ExecuteAsync(request);

            var response = new Elberix.Flow.Client.Portal2.Web.Api.Models.Diagnostics.DiagnosticsResult()
            {
                Content = rs.Content,
                IsFinished = true,
                Url = r.url,
                StatusText = rs.StatusDescription,
                Status = (int) rs.StatusCode,
                IsError = !rs.IsSuccessful
            };
            
            return response;
        }
    }
}
