/*
 * Base for anything that belongs to a workflow, holding an identity and the owning workflow. The
 * one-argument constructor gives each part a fresh random Guid, and subclasses may supply or later
 * reset both values.
 */
using System;

namespace ElbeRix.Flow.Engine.Model
{
    public abstract class WorkflowPart
    {
        private Workflow workflow;

        protected WorkflowPart(Workflow workflow)
            : this(Guid.NewGuid(), workflow)
        {
        }

        protected WorkflowPart(Guid identity, Workflow workflow)
        {
            Identity = identity;
            this.workflow = workflow;
        }

        public Guid Identity { get; protected set; }

        public Workflow Workflow
        {
            get { return workflow;}
            protected set { workflow = value; }
        }
    }
}
