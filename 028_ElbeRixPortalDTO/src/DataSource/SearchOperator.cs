namespace ElbeRix.Portal.DTO.DataSource
{
    /// <summary>
    /// Lower-case names; contains is 0 and is the default when no operator is set.
    /// </summary>
    public enum SearchOperator
    {
        contains,
        doesnotcontain,
        endswith,
        startswith,
        eq,
        neq,
        gt,
        lt,
        gte,
        lte,
        isnull,
        isnotnull,
        isempty,
        isnotempty
    }
}
