namespace ElbeRix.Flow.Engine.Runtime
{
    using System;
    using Framework.Util;

    /// <summary>
    /// Describes one parallel track for display: its name, status, assigned user if any, and
    /// execution.
    /// </summary>
    public class ParallelTrackInfo
    {
        public ParallelTrackInfo(string trackName, ParallelTrackStatus status, 
            string loginOrNull, string userFullNameOrNull, Guid executionIdentity)
        {
            this.TrackName = trackName;
            this.Status = status;
            this.LoginOrNull = loginOrNull;
            this.UserFullNameOrNull = userFullNameOrNull;
            this.ExecutionIdentity = executionIdentity;
        }

        public enum ParallelTrackStatus
        {
            /// <summary>
            /// Created locally (not yet on the server).
            /// </summary>
            /// <see cref="Available"/>
            CreatedLocally,

            /// <summary>
            /// Created on the server. Not yet viewed by anyone
            /// </summary>
            Available,
            
            /// <summary>
            /// Created on the server. Was opened and assigned by an operator. Now it is ongoing.
            /// </summary>
            Ongoing,
            
            /// <summary>
            /// The workflow reached an end state (Normal or failure).
            /// </summary>
            Completed
        }

        public string TrackName { get; private set; }

        public ParallelTrackStatus Status { get; private set; }

        /// <summary>
        /// Null while nobody has taken the track, e.g. in the Available state.
        /// </summary>
        public string LoginOrNull { get; private set; }

        public string UserFullNameOrNull { get; private set; }

        public Guid ExecutionIdentity { get; private set; }
    }
}
