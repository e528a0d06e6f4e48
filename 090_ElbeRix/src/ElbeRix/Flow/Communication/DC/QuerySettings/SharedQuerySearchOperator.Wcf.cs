/*
 * Query search comparison operators with explicit values 0 to 13, so reordering the members keeps
 * each one's number.
 */
namespace Elberix.Flow.Communication.DC.QuerySettings
{
	public enum SharedQuerySearchOperator
	{
		Contains = 0,
		DoesNotContain = 1,
		EndsWith = 2,
		StartsWith = 3,
		Equals = 4,
		NotEqual = 5,
		GreaterThan = 6,
		LessThan = 7,
		GreaterThanOrEquals = 8,
		LessThanOrEquals = 9,
		IsNull = 10,
		IsNotNull = 11,
		IsEmpty = 12,
		IsNotEmpty = 13,
	}
}
