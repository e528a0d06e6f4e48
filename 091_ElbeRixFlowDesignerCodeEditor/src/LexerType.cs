/*
 * Names four lexer modes: Expression, Program, Type and ExpressionSegment.
 */
namespace ElbeRix.Flow.Designer.CodeEditor
{
    public enum LexerType
    {
        Expression,
        Program,
        Type,
        ExpressionSegment
    }
}
