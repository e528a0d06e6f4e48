/*
 * Trinket holding an ordered list of member trinkets, matched only to tuple workflow variables.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    public class TupleTrinket : Trinket
    {
        public TupleTrinket()
            : base()
        {
            // Starts with an empty, mutable list; the public setter can replace it.
            Members = new List<Trinket>();
        }

        public override WorkflowVariable ToVariable(string name)
        {
            return new TupleVariable(name);
        }




        public IList<Trinket> Members { get; set; }

        public override WorkflowVariable.VariableType VariableType
        {
            get { return WorkflowVariable.VariableType.Tuple; }
        }

        public override bool QuacksLike(Flow.Engine.Model.Variables.WorkflowVariable variable)
        {
            return variable is TupleVariable;
        }

        public override object ToNativeType()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Compares by reference only: the same instance gives 0 and anything else gives 1, so two
        /// tuples with equal members still compare as different.
        /// </summary>
        public override int CompareTo(object obj)
        {
            return this == obj ? 0 : 1;
        }
    }
}
