/*
 * Defines the exception for script syntax errors, optionally carrying the offending token and an
 * error kind.
 */
namespace ElbeRix.Flow.Engine.Scripting.Compilation
{
    using System;
    using static Tokenizer;

    public class
        SyntaxException
            :
            Exception
    {
        public SyntaxException( string message, Token token,
            SyntaxErrorKind kind )
            : base( message )
        {
            this.Token = token;
            this.Kind = kind;
        }

        /// <summary>
        /// The shorter constructors chain to the full one. The kind defaults to Unknown, and the
        /// token to null when it is omitted.
        /// </summary>
        public SyntaxException( string message, Token token )
            : this( message, token, SyntaxErrorKind.Unknown )
        {
        }

        public SyntaxException( string message )
            : this( message, null, SyntaxErrorKind.Unknown )
        {
        }

        public Token
            Token
        {
            get;
            private set;
        }

        public SyntaxErrorKind
            Kind
        {
            get;
        }
    }
}
