/*
 * Describes a span of source text that carries an error message for display.
 */
namespace ElbeRix.Flow.Designer.CodeEditor
{
    public interface IErrorRange
    {
        int Start { get; }
        int Length { get; }
        string ErrorMessage { get; }
    }
}
