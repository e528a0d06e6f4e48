/*
 * Picks the data source strategy for a session: the admin strategy when the cached session reports
 * IsAdmin, otherwise the regular-user one. Both strategies are injected once, and the same
 * instances are handed out on every call.
 */
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Authentication;

namespace Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies
{
    public class DataSourceStrategyCreator : IDataSourceStrategyCreator
    {
        private readonly ISessionCache sessionCache;
        private readonly AdminUserDataSourceStrategy admin;
        private readonly RegularUserDataSourceStrategy regularUser;

        public DataSourceStrategyCreator(
            ISessionCache sessionCache,
            AdminUserDataSourceStrategy admin,
            RegularUserDataSourceStrategy regularUser)
        {
            this.sessionCache = sessionCache ?? throw new ArgumentNullException(nameof(sessionCache));
            this.admin = admin ?? throw new ArgumentNullException(nameof(admin));
            this.regularUser = regularUser ?? throw new ArgumentNullException(nameof(regularUser));
        }

        /// <summary>
        /// The admin flag is read from the session cache on each call rather than stored here.
        /// </summary>
        public IDataSourceStrategy Create(ISessionContext sessionContext) =>
            sessionCache.Get(sessionContext).IsAdmin ? admin : regularUser;
    }
}
