/*
 * Exception whose message is the given text followed by " cannot be used in this context.".
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting.Translation
{
    public class ExpressionTranslatorException : Exception
    {
        public ExpressionTranslatorException(string whatCouldNotBeTranslated) : base(whatCouldNotBeTranslated +
            " cannot be used in this context.")
        {
        }
    }
}
