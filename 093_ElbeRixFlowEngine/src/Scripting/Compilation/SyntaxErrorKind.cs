/*
 * Enumerates syntax error categories; Unknown is the default zero value, and most of the rest
 * concern select expressions.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    public enum SyntaxErrorKind
    {
        Unknown,
        NothingSelected,
        SelectColumnHasAmbiguousName,
        DuplicateSelectColumn,
        SelectFromKeywordMissing,
        NoIdentifierAfterAsKeyword
    }
}
