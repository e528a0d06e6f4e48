/*
 * Device approval state: new, approved or blocked; New is the zero value.
 */
namespace Elberix.Flow.Communication.DC
{
    public enum SharedDeviceStatus
    {
        New,
        Approved,
        Blocked
    }
}
