/*
 * Authentication flows; AuthorizationCode carries a FriendlyName with a spaced label.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.Administration {
	public enum AuthenticationFlow {
		[FriendlyName("Authorization Code")]
		AuthorizationCode,
		Hybrid
	}
}
