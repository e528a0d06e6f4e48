/*
 * Device approval state; an unset field holds 0, which is New. The other states are Approved and
 * Blocked.
 */
namespace ElbeRix.Flow.Communication.DC {
	public enum SharedDeviceStatus {
		New,
		Approved,
		Blocked
	}
}
