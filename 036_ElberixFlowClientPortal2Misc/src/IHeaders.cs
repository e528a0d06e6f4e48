/*
 * Read-only header values, all strings; ISessionContext carries similar values but types its two
 * keys as Guid.
 */
namespace Elberix.Flow.Client.Portal2.Misc
{
    public interface IHeaders
    {
        public string SittingKey { get; }
        public string SessionKey { get; }
        public string User { get; }
        public string Language { get; }
        public string DeviceId { get; }
    }
}
