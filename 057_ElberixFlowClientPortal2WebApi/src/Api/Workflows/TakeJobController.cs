/*
 * Passes a take-job handover from the caller to the session service's /api/takeJob endpoint and
 * returns its WebExecutionStartDto, copying the caller's five identity headers from BaseController
 * onto the outgoing request.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Elberix.Flow.Client.Portal2.Dto.Inbox;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Workflows
{
    [Route("api/takeJob")]
    public class TakeJobController : BaseController
    {
        private readonly ISessionServiceRestClient sessionServiceRestClient;

        public TakeJobController(IHeaders headers, IHeadersReader headersReader, ISessionServiceRestClient sessionServiceRestClient) : base(headers, headersReader)
        {
            this.sessionServiceRestClient = sessionServiceRestClient ?? throw new ArgumentNullException(nameof(sessionServiceRestClient));
        }

        [HttpPost]
        public async Task<WebExecutionStartDto> Post([FromBody] TakeJobHandoverDto takeJobHandover)
        {
            // Each property read here throws NcUnauthorizedException if its header is missing, so
            // the call is never made without all five values.
            var headerList = NcHeaderList.New()
                .SittingKey(SittingKey.ToString())
                .SessionServiceUserName(UserName)
                .SessionKey(SessionKey.ToString())
                .SessionServiceLanguage(Language)
                .DeviceId(DeviceId);

            // The DTO is reserialized with Newtonsoft.Json and sent as the raw JSON body.
            var parameterList = NcParameterList.New()
                .Add("application/json", JsonConvert.SerializeObject(takeJobHandover), ParameterType.RequestBody);
                    
            // The service's result is returned to the client unchanged.
            return await sessionServiceRestClient.ExecutePostAsync<WebExecutionStartDto>("/api/takeJob", parameterList, headerList);
        }
    }
}
