/*
 * Exposes read-only text held by an object to code in this namespace.
 */
namespace ElbeRix.Flow.Designer.CodeEditor
{
    internal interface ITextContainer
    {
        string Text { get;}
    }
}
