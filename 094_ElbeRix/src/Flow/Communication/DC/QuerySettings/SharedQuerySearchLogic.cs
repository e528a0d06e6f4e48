/*
 * How query search conditions combine: LogicAnd (0) or LogicOr (1).
 */
namespace ElbeRix.Flow.Communication.DC.QuerySettings {
	public enum SharedQuerySearchLogic
	{
		LogicAnd,
		LogicOr
	}
}
