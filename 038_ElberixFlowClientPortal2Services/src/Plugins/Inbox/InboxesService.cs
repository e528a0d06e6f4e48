/*
 * Fetches a user's inbox items from the flow server over REST and returns them as an array. The
 * request passes the user name and language code as parameters. It is identified by a sitting key
 * and the common SSO secret from settings, sent as headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Inbox;

public class InboxesService : IInboxesService
{
  
  
    private readonly ISettings settings;

  
    private readonly IFlowServerRestClient flowServerRestClient;

    public InboxesService(ISettings settings, IFlowServerRestClient flowServerRestClient)
    {
      this.settings = settings;
      this.flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof (flowServerRestClient));
    }

    public async Task<SharedPortalInboxItem[]> GetAllInboxItems(
        Guid sittingKey,
        string login,
        string language)
    {
    NcParameterList args = NcParameterList.New().UserName(login).LanguageCode(language);
    // Convert.ToString on a Guid gives its default hyphenated 36-character form, which is sent as
    // the sitting key header next to the secret token.
    NcHeaderList headers = NcHeaderList.New().SittingKey(Convert.ToString(sittingKey)).SecretToken(this.settings.SsoCommonSecret);
      IEnumerable<SharedPortalInboxItem> sharedPortalInboxItemList = await this.flowServerRestClient.ExecuteGetAsync<IEnumerable<SharedPortalInboxItem>>("PortalWorkflowGetAllInboxItems", args, headers);
      // A null response from the client would make ToArray throw an ArgumentNullException, while
      // an empty sequence yields an empty array.
      return sharedPortalInboxItemList.ToArray<SharedPortalInboxItem>();
    }
}
