/*
 * Script language versions: Orig as 0 and V614 as 1.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Scripting
{
    public enum FlowScriptVersion
    {
        Orig = 0,
        V614 = 1
    }
}
