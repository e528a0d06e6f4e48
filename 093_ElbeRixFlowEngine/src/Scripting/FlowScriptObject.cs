/*
 * Script object type whose one member takes a name and a SimpleTrinket-producing function.
 */
using ElbeRix.Flow.Engine.Runtime.Data;
using System;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class FlowScriptObject
    {
        public void AddSimpleMember(string name, Func<SimpleTrinket> valueFunc)
        {

        }
    }
}
