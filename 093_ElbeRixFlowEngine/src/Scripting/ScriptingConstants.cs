/*
 * Internal string constants for the script names nil, true, false, this and simple.
 */
namespace ElbeRix.Flow.Engine.Scripting
{
    internal static class ScriptingConstants
    {
        public const string NAME_OF_NIL = "nil";
        public const string NAME_OF_TRUE = "true";
        public const string NAME_OF_FALSE = "false";
        public const string NAME_OF_THIS = "this";
        public const string NAME_OF_SIMPLE = "simple";
        
    }

}
