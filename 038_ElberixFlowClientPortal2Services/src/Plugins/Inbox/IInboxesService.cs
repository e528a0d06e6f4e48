/*
 * Declares an asynchronous fetch of all inbox items, as an array, for a sitting key, login and
 * language.
 */
using Elberix.Flow.Client.Portal2.Server.Communication.Portal;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Inbox
{
    public interface IInboxesService
    {
        Task<SharedPortalInboxItem[]> GetAllInboxItems(Guid sittingKey, string login, string language);
    }
}
