/*
 * Client categories All, Native and Web, numbered 0 to 2 in declaration order.
 */
namespace ElbeRix.Flow.Communication.DC.Administration {
	public enum ClientType {
		All, Native, Web
	}
}
