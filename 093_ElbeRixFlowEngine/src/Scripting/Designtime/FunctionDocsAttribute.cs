/*
 * Attribute for methods only, carrying one documentation text that is fixed at construction.
 */
using System;


namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
	[AttributeUsage(AttributeTargets.Method)]
	public class FunctionDocsAttribute : Attribute
	{
		public FunctionDocsAttribute(string text)
		{
			this.Text = text;
		}

		public string Text
		{
			get;
			private set;
		}
	}
}
