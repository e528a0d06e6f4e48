/*
 * Exposes a liveness check and a proxy that sends a request through the injected RestClient and
 * reports the status, status text and body back as a DiagnosticsResult. The proxy forwards only
 * URLs that look relative or that fall under the configured Flow server or session service
 * address. Anything else gets a result with status 400, and no request is sent.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Diagnostics
{
    [Route("api/diagnostics")]
    public class DiagnosticsController : ControllerBase
    {
        protected readonly RestClient _restClient;
        private readonly ISettings _settings;

        public DiagnosticsController(RestClient restClient, ISettings settings)
        {
            _restClient = restClient ?? throw new ArgumentNullException(nameof(restClient));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        [HttpGet]
        public IActionResult Get()
        {
            return Ok();
        }

        [HttpPost("proxy")]
        public async System.Threading.Tasks.Task<Elberix.Flow.Client.Portal2.Web.Api.Models.Diagnostics.DiagnosticsResult> Proxy([FromBody] Models.Diagnostics.DiagnosticsRequest r)
        {
            if (!IsRelativePath(r.url) && !IsServiceAddress(r.url))
            {
                return new Elberix.Flow.Client.Portal2.Web.Api.Models.Diagnostics.DiagnosticsResult()
                {
                    IsFinished = true,
                    Url = r.url,
                    StatusText = "Only relative paths and the Flow server and session service addresses are allowed",
                    Status = 400,
                    IsError = true
                };
            }

            var request = new RestRequest(r.url);
            var rs = await _restClient.ExecuteAsync(request);

            return new Elberix.Flow.Client.Portal2.Web.Api.Models.Diagnostics.DiagnosticsResult()
            {
                Content = rs.Content,
                IsFinished = true,
                Url = r.url,
                StatusText = rs.StatusDescription,
                Status = (int) rs.StatusCode,
                IsError = !rs.IsSuccessful
            };
        }

        /// <summary>
        /// A URL counts as relative when it has no colon, or when a slash comes before the first
        /// colon, after trimming and turning backslashes into slashes; a leading "//" is rejected.
        /// For example, "api/x" and "a/b:c" pass, "\\host" becomes "//host" and fails, and "ftp:x"
        /// fails because no slash precedes the colon.
        /// </summary>
        private static bool IsRelativePath(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                return false;
            var u = url.Trim().Replace('\\', '/');
            if (u.StartsWith("//"))
                return false;
            int colon = u.IndexOf(':');
            int slash = u.IndexOf('/');
            return colon < 0 || (slash >= 0 && slash < colon);
        }

        /// <summary>
        /// Both sides get exactly one trailing slash before the case-insensitive prefix test, and
        /// empty settings are skipped. So a setting of "base/flow" accepts "base/flow" and
        /// "base/flow/x" but not "base/flowx".
        /// </summary>
        private bool IsServiceAddress(string url)
        {
            return url != null && new[] { _settings.FlowServerAddress, _settings.Portal2SessionServiceAddress }
                .Any(a => !string.IsNullOrEmpty(a) && (url.Trim().TrimEnd('/') + "/").StartsWith(a.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase));
        }
    }
}
