/*
 * Names three tokenizer modes: Template, Expression and Type.
 */
namespace ElbeRix.Flow.Designer.CodeEditor
{
    public enum TokenizerType
    {
        Template,
        Expression,
        Type
    }
}
