/*
 * Scope of a custom property: Global (0) or User (1).
 */
namespace ElbeRix.Flow.Communication.DC.Administration {
	public enum SharedCustomPropertyScope {
		Global, User
	}
}
