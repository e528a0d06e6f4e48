using Elberix.Connector.Runtime.Services;

namespace Elberix.Connector.Net4.Database.WELTADOR10.Runtime.Areas.Pooling
{
    /// <summary>
    /// The runtime's pool of one kind of connection. The items live in 008's process-wide pool
    /// (ElbeRix.Flow.Connector.Pooling.Pool), which WELTADOR10ADO hands out and takes back.
    /// </summary>
    public class Pool<T>
    {
        public Pool(IDateTimeService dateTimeService)
        {
            DateTimeService = dateTimeService;
        }

        public IDateTimeService DateTimeService { get; }
    }
}
