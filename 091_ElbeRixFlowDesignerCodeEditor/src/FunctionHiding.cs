/*
 * IsHidden returns false for every function name, so no function is ever reported as hidden.
 */
namespace ElbeRix.Flow.Designer.CodeEditor
{
    public static class FunctionHiding
    {
        public static bool IsHidden(string functionName)
            => false;
    }
}
