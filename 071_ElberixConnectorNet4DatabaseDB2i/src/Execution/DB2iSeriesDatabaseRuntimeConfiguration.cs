/*
 * Carries one execution's credentials and flow user id as plain settable properties for the shared
 * interface.
 */
using Elberix.Connector.Shared;

namespace Elberix.Connector.Net4.Database.DB2iSeries.Runtime.Areas.Execution
{
    public class DB2iSeriesDatabaseRuntimeConfiguration : IRuntimeConfiguration
    {
        public string User { get; set; }

        public string Password { get; set; }

        public string FlowUserId { get; set; }
    }
}
