/*
 * Defines a syntax exception for a variable name that cannot be resolved, building its message
 * from that name.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    using static Tokenizer;

    public class
        VariableNotResolvedException
            :
            SyntaxException
    {
        public VariableNotResolvedException( string variableName,
            Token token )
            : base(
                $"Cannot resolve variable '{variableName}'",
                token )
        {
            this.VariableName = variableName;
        }

        /// <summary>
        /// Without a token, the exception carries only the name and the message, and its Token is
        /// null.
        /// </summary>
        public VariableNotResolvedException( string variableName )
            : base(
                $"Cannot resolve variable '{variableName}'",
                null )
        {
            this.VariableName = variableName;
        }

        public string VariableName
        {
            get;
            private set;
        }
    }
}
