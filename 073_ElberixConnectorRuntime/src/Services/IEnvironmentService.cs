/*
 * Exposes the clock and GUID services together as read-only properties.
 */
namespace Elberix.Connector.Runtime.Services
{
    public interface IEnvironmentService
    {
        IDateTimeService DateTimeService { get; }
        IGuidService GuidService { get; }
    }
}
