/*
 * Holds the step that a link leads to, and lets that target be replaced or have a step spliced in
 * front of it.
 */
using System;

namespace ElbeRix.Flow.Engine.Model
{
    public class Connection
    {
        #region Construction
        public static Connection To(WorkflowStep target) => new Connection(target);
        #endregion

        #region Construction

        public Connection(WorkflowStep target)
        {
            Target = target ?? throw new ArgumentNullException("target");
        }
        
        #endregion
        
        #region Properties

        public WorkflowStep Target { get; private set; }
        
        #endregion

        #region Operations
        
        /// <summary>
        /// Splices newTarget in: it first gets a connection to the old target, then this connection
        /// points at it, so A to C becomes A to B to C.
        /// </summary>
        public void Insert(SingleConnectionStep newTarget)
        {
            newTarget.Connection = new Connection(Target);
            Target = newTarget;
        }

        internal void Reconnect(WorkflowStep newTarget)
        {
            Target = newTarget;
        }

        #endregion
    }
}
