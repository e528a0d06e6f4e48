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
        isnotempty,
        // the text editors' "contains" and "does not contain" of the SQL builders
        eq_contains,
        neq_not_contains,
        // the names the DB2 builder and the query security check give the operators above
        Contains = contains,
        NotContains = doesnotcontain,
        EndsWith = endswith,
        StartsWith = startswith,
        Equal = eq,
        NotEqual = neq,
        GreaterThan = gt,
        LessThan = lt,
        GreaterOrEqual = gte,
        LessOrEqual = lte,
        IsNull = isnull,
        IsNotNull = isnotnull,
        IsEmpty = isempty,
        IsNotEmpty = isnotempty,
        IsBlank,
        Undefined
    }
}
