/*
 * Registers the JSON, calendar and math modules into a mutable scope, in that order.
 */
using ElbeRix.Flow.Engine.Scripting.Modules;

namespace ElbeRix.Flow.Engine.Scripting
{
	public static class StandardModules
	{
		public static void Register(IMutableScope scope)
		{
			JsonModule.Register(scope);
			CalendarModule.Register(scope);
			MathModule.Register(scope);
		}
	}
}
