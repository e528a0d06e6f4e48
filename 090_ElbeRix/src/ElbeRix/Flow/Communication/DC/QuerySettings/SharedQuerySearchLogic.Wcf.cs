/*
 * How query search conditions are joined, with fixed values AND = 0 and OR = 1.
 */
namespace Elberix.Flow.Communication.DC.QuerySettings

{
	public enum SharedQuerySearchLogic
	{
		LogicAnd = 0,
		LogicOr = 1,
	}
}
