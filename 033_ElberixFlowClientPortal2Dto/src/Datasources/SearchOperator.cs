namespace Elberix.Flow.Client.Portal2.Dto.Datasources
{
    /// <summary>
    /// Filter operator
    /// </summary>
    public enum SearchOperator
    {
        /// <summary>
        /// Contains
        /// </summary>
        contains,
        /// <summary>
        /// Does not contain
        /// </summary>
        doesnotcontain,
        /// <summary>
        /// Ends with
        /// </summary>
        endswith,
        /// <summary>
        /// Starts with
        /// </summary>
        startswith,
        /// <summary>
        /// Is equal to
        /// </summary>
        eq,
        /// <summary>
        /// Is not equal to
        /// </summary>
        neq,
        /// <summary>
        /// Is greater than
        /// </summary>
        gt,
        /// <summary>
        /// Is less than
        /// </summary>
        lt,
        /// <summary>
        /// Is greater than or equal to
        /// </summary>
        gte,
        /// <summary>
        /// Is less than or equal to
        /// </summary>
        lte,
        /// <summary>
        /// Is null
        /// </summary>
        isnull,
        /// <summary>
        /// Is not null
        /// </summary>
        isnotnull,
        /// <summary>
        /// Is empty
        /// </summary>
        isempty,
        /// <summary>
        /// Is not empty
        /// </summary>
        isnotempty,
        /// <summary>
        /// Does not start with
        /// </summary>
        NotStartsWith,
        /// <summary>
        /// Does not end with
        /// </summary>
        NotEndsWith,
        /// <summary>
        /// Is neither null nor empty
        /// </summary>
        NotNullOrEmpty,
        /// <summary>
        /// Is one of the selected values
        /// </summary>
        InSelector,
        /// <summary>
        /// Is none of the selected values
        /// </summary>
        NotInSelector,
        /// <summary>
        /// Grid operator ==
        /// </summary>
        EqualType,
        /// <summary>
        /// Grid operator !=
        /// </summary>
        NotEqualType
    }
}
