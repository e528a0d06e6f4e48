/*
 * Abstract named source of variables whose hash code comes from its Name alone.
 */
using System;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow.Trinkets;

namespace ElbeRix.Workflow.Variables
{
    [Serializable]
    public abstract class VariableSource
    {
        public abstract string Name { get; }

        public override int GetHashCode ()
        {
            return Name.GetHashCode ();
        }
    }
}
