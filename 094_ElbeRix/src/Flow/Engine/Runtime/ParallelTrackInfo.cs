/*
 * An immutable record of one parallel track. It holds the track's name, its status, an optional
 * user login and full name, and the track's execution identity, all set once in the constructor.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime
{
    public class ParallelTrackInfo
    {
        public ParallelTrackInfo(string trackName, ParallelTrackStatus status, string loginOrNull, string userFullNameOrNull, Guid executionIdentity)
        {
            this.TrackName = trackName;
            this.Status = status;
            this.LoginOrNull = loginOrNull;
            this.UserFullNameOrNull = userFullNameOrNull;
            ExecutionIdentity = executionIdentity;
        }

        public string TrackName { get; private set; }
        
        public ParallelTrackStatus Status { get; private set; }

        public string LoginOrNull { get; private set; }

        public string UserFullNameOrNull { get; private set; }

        public Guid ExecutionIdentity { get; private set; }

        /// <summary>
        /// Status is stored exactly as passed; this class enforces no order between these four
        /// values.
        /// </summary>
        public enum ParallelTrackStatus
        {
            CreatedLocally,
            Available,
            Ongoing,
            Completed
        }
    }
}
