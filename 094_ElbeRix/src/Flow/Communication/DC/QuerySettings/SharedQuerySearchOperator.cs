/*
 * Comparison operators for query search conditions, covering text matching, equality, ordering,
 * and checks for null or emptiness.
 */
namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    public enum SharedQuerySearchOperator
    {
        Contains,
        DoesNotContain,
        EndsWith,
        StartsWith,
        Equals,
        NotEqual,
        GreaterThan,
        LessThan,
        GreaterThanOrEquals,
        LessThanOrEquals,
        IsNull, 
        IsNotNull,
        IsEmpty,
        IsNotEmpty
    }
}
