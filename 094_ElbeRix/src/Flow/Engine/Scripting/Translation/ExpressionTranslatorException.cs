/*
 * Signals that an expression cannot be translated; the message adds "cannot be used in this
 * context".
 */
using System;


namespace ElbeRix.Flow.Engine.Scripting.Translation
{
	public class ExpressionTranslatorException : Exception
	{
		public ExpressionTranslatorException(string whatCouldNotBeTranslated)
			: base(string.Format("{0} cannot be used in this context.", whatCouldNotBeTranslated))
		{
		}
	}
}
