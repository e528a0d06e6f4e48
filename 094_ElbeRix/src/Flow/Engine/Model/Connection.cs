/*
 * Holds a non-null target step. Lets a single-connection step be spliced in between this
 * connection and its current target.
 */
using System;

namespace ElbeRix.Flow.Engine.Model
{
    public class Connection
    {
        public static Connection To(WorkflowStep target)
        {
            return new Connection(target);
        }
        public Connection(WorkflowStep target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            Target = target;
        }

        public WorkflowStep Target { get; private set; }

        public void Insert(SingleConnectionStep newTarget)
        {
            // The new step takes over the old target first, so A→B becomes A→new→B.
            newTarget.Connection = new Connection(Target);
            Target = newTarget;
        }

        internal void Reconnect(WorkflowStep newTarget)
        {
            Target = newTarget;
        }
    }
}
