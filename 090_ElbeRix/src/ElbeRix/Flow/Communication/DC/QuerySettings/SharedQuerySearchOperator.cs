namespace ElbeRix.Flow.Communication.DC.QuerySettings
{
    /// <summary>
    /// The possible types of query settings operator.
    /// </summary>
    public enum SharedQuerySearchOperator
    {
        //String operators
        Contains,
        /// <summary>
        /// The groups below are only marked by comments; every member shares one numeric sequence,
        /// so new operators belong at the end.
        /// </summary>
        DoesNotContain,
        EndsWith,
        StartsWith,

        //Common operators
        Equals,
        NotEqual,
        GreaterThan,
        LessThan,
        GreaterThanOrEquals,
        LessThanOrEquals,

        //Nullable operators
        IsNull,
        IsNotNull,

        //Empty operators
        IsEmpty,
        IsNotEmpty,
    }
}
