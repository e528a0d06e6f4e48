/*
 * Supplies the five header names under which session values are sent with requests.
 */
namespace Elberix.Flow.Client.Portal2.Misc
{
    public interface IPortal2SessionServiceParameters
    {
        string SittingKey { get; }

        string SessionKey { get; }

        string UserName { get; }

        string Language { get; }

        string DeviceId { get; }
    }
}
