/*
 * Serves inbox data under api/plugins/inboxes, using the caller's sitting key, session key, user
 * name, language and device id inherited from BaseController. The list action gets the caller's
 * items from the inbox service and keeps one item per Id. The single-inbox action does not use
 * that service: it forwards the request to the session service REST client, carrying the caller's
 * identity as headers.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto.Inbox;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;
using Elberix.Flow.Client.Portal2.Services.Plugins.Inbox;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Swashbuckle.AspNetCore.Annotations;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Inbox
{
    [Route("api/plugins/inboxes")]
    public class InboxController : BaseController
    {
        private readonly IInboxesService inboxesService;
        private readonly ISessionServiceRestClient sessionServiceRestClient;

        public InboxController(IHeaders headers, IInboxesService inboxesService, IHeadersReader headersReader, ISessionServiceRestClient sessionServiceRestClient)
            : base(headers, headersReader)
        {
            this.inboxesService = inboxesService;
            this.sessionServiceRestClient = sessionServiceRestClient ?? throw new ArgumentNullException(nameof(sessionServiceRestClient));
        }

        [HttpGet]
        public async Task<List<SharedPortalInboxItem>> GetInboxes()
        {
            // ToList runs the service result once, so the grouping below works over a fixed list.
            var allInboxItems = (await inboxesService.GetAllInboxItems(SittingKey, UserName, Language)).ToList();

            // GroupBy keeps groups in the order their keys first appear, so duplicates collapse to
            // their first occurrence: items with Ids A, B, A come back as the first A, then B.
            return allInboxItems
                .GroupBy(i => i.Id)
                .Select(group => group.First())
                .ToList();
        }

        [HttpGet("{inboxIdentity}")]
        public async Task<WebInboxConfigurationDto> GetInboxes(string inboxIdentity)
        {
            // SittingKey and SessionKey are sent as strings, so the session service answers for
            // the same sitting, session, user, language and device as this request.
            var headersList = NcHeaderList.New()
                                  .SittingKey(SittingKey.ToString())
                                  .SessionServiceUserName(UserName)
                                  .SessionKey(SessionKey.ToString())
                                  .SessionServiceLanguage(Language)
                                  .DeviceId(DeviceId);

           // The route value is appended to the path as given, and the response is deserialized
           // into WebInboxConfigurationDto.
           return await sessionServiceRestClient.ExecuteGetAsync<WebInboxConfigurationDto>("/api/plugins/inboxes/" + inboxIdentity, null, headersList);
        }
    }
}
