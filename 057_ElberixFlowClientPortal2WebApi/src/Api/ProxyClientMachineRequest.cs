/*
 * Forwards a POST body to the flow server's ExecuteConnectorTask endpoint and streams the upstream
 * status, headers and body back to the caller. On the way, any top-level Password property is
 * replaced with the stored credential for the named connector. The session is first looked up in
 * the session cache from the header-derived SessionContext; without it a 400 JSON error is written
 * and nothing is forwarded. The request body is read only when HttpClient serializes
 * PushStreamContent, so parsing happens during the outgoing send.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Authentication;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api
{
    [ApiController]
    [Route("api/proxymachine")]
    public class ProxyClientMachineRequest : BaseController
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ISettings _settings;
        private readonly ISessionCache _cache;

        public ProxyClientMachineRequest(IHttpClientFactory httpClientFactory, ISettings settings, ISessionCache cache, IHeaders headers, IHeadersReader headersReader)
            : base(headers, headersReader)
        {
            _httpClientFactory = httpClientFactory;
            _settings = settings;
            _cache = cache;
        }

        [HttpPost]
        public async Task ForwardRequest(CancellationToken cancellationToken)
        {
            // Reading SessionContext throws NcUnauthorizedException if any identity header is
            // missing, before the cache is consulted.
            var session = await _cache.GetAsync(SessionContext);

            if (session is null)
            {
                this.Response.ContentType = "application/json";
                this.Response.StatusCode = 400;
                await this.Response.WriteAsync(JsonSerializer.Serialize(new
                {
                    ErrorResponse = "The user session could not be resolved."
                }), cancellationToken);

                return;
            }

            var url = $"{_settings.FlowServerAddress}/ExecuteConnectorTask?TIME_MEASUREMENT_NETWORK_OPTION=None";
            var requestMessage = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new PushStreamContent(async (stream, _, _) =>
                {
                    await using var writer = new Utf8JsonWriter(stream);
                    using var reader = new StreamReader(Request.Body);
                    using var document = await JsonDocument.ParseAsync(reader.BaseStream, cancellationToken: cancellationToken);

                    writer.WriteStartObject();

                    // ConnectorName selects which entry of session.ExternalCredentials supplies
                    // the password, matched on Domain.
                    var connectorName = document.RootElement.EnumerateObject().FirstOrDefault(i => i.Name == "ConnectorName").Value.GetString();

                    foreach (var property in document.RootElement.EnumerateObject())
                    {
                        if (property.Name == "Password")
                        {
                            // For example, a body with ConnectorName "X" and Password "typed" is
                            // sent on with the password stored for domain "X" instead of "typed";
                            // every other property is copied unchanged.
                            writer.WriteString("Password", session.ExternalCredentials.FirstOrDefault(o => o.Domain == connectorName).Password);
                        }
                        else
                        {
                            property.WriteTo(writer);
                        }
                    }

                    writer.WriteEndObject();
                    await writer.FlushAsync(cancellationToken);
                })
            };

            foreach (var header in this.Request.Headers)
            {
                // Each incoming header is tried as a request header first. Headers HttpClient
                // rejects there, such as content headers, go on the content instead, except
                // Content-Length, because the rewritten body's length can differ from the incoming
                // one.
                if (!requestMessage.Headers.TryAddWithoutValidation(header.Key, (System.Collections.Generic.IEnumerable<string>)header.Value) &&
                    header.Key.ToLowerInvariant() != "content-length")
                {
                    requestMessage.Content?.Headers.TryAddWithoutValidation(header.Key, (System.Collections.Generic.IEnumerable<string>)header.Value);
                }
            }

            using var client = _httpClientFactory.CreateClient();
            // Removes HttpClient's default 100-second limit, so the forwarded call is ended only
            // by the cancellation token.
            client.Timeout = Timeout.InfiniteTimeSpan;

            // ResponseHeadersRead returns once headers arrive, letting the body be copied to the
            // caller as it streams rather than buffered first.
            var responseMessage = await client.SendAsync(requestMessage, HttpCompletionOption.ResponseHeadersRead,
                cancellationToken);

            this.Response.StatusCode = (int) responseMessage.StatusCode;

            foreach (var header in responseMessage.Headers)
            {
                // Transfer-Encoding is left for the hosting server to set for its own response
                // framing.
                if (string.Equals(header.Key, "Transfer-Encoding", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                this.Response.Headers[header.Key] = string.Join(",", header.Value);
            }

            foreach (var header in responseMessage.Content.Headers)
            {
                this.Response.Headers[header.Key] = string.Join(",", header.Value);
            }

            await responseMessage.Content.CopyToAsync(this.Response.Body, cancellationToken);
        }
    }

    public class PushStreamContent : HttpContent
    {
        private readonly Func<Stream, HttpContent, TransportContext, Task> _onStreamAvailable;

        public PushStreamContent(Func<Stream, HttpContent, TransportContext, Task> onStreamAvailable)
        {
            _onStreamAvailable = onStreamAvailable ?? throw new ArgumentNullException(nameof(onStreamAvailable));
        }

        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context) => _onStreamAvailable(stream, this, context);

        protected override bool TryComputeLength(out long length)
        {
            // Reporting no length makes HttpClient send the body without a Content-Length, since
            // it is produced on the fly.
            length = -1;
            return false;
        }
    }
}
