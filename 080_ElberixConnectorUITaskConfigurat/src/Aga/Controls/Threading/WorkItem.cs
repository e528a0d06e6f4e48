using System.Threading;

namespace Aga.Controls.Threading
{
    /// <summary>
    /// A queued unit of work with its state and execution context
    /// </summary>
    public sealed class WorkItem
    {
        #region Private Fields

        /// <summary>
        /// Fields are set only in the internal constructor and exposed read-only, so a work item
        /// cannot change after it is queued.
        /// </summary>
        private WaitCallback _callback;

        private object _state;

        /// <summary>
        /// Stored exactly as passed, with no null check, like the callback and state.
        /// </summary>
        private ExecutionContext _ctx;

        #endregion Private Fields

        #region Internal Constructors

        /// <summary>
        /// Creates a new work item
        /// </summary>
        /// <param name="wc"></param>
        /// <param name="state"></param>
        /// <param name="ctx"></param>
        internal WorkItem(WaitCallback wc, object state, ExecutionContext ctx)
        {
            _callback = wc;
            _state = state;
            _ctx = ctx;
        }

        #endregion Internal Constructors

        #region Internal Properties

        /// <summary>
        /// The callback to execute
        /// </summary>
        internal WaitCallback Callback
        {
            get { return _callback; }
        }

        /// <summary>
        /// The state passed to the callback
        /// </summary>
        internal object State
        {
            get { return _state; }
        }

        /// <summary>
        /// The captured execution context
        /// </summary>
        internal ExecutionContext Context
        {
            get { return _ctx; }
        }

        #endregion Internal Properties
    }
}
