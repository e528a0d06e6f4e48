/*
 * Value kinds: Text (0) or Number (1).
 */
namespace ElbeRix.Flow.Communication.DC
{
	public enum SharedValueType
	{
		Text,
		Number
	}
}
