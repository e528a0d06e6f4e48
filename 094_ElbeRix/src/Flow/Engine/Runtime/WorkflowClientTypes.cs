/*
 * Kinds of client a workflow runs on, from mobile platforms to designer, machine, web and portal;
 * Android is the default value.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Runtime
{
    public enum WorkflowClientTypes
    {
        Android,
        
        iOS,

        WindowsCE,
        Designer,
        Machine,
        Web,
        Portal, 
        TestBench,

        UniversalWindows
    }
}
