/*
 * Base for inbox entries. Display values (title, description, starred and important flags,
 * timestamp) and the session are fixed at construction. Subclasses define identity, header, type,
 * running and consumed state, and how the job is taken. Theme color and icon are read from the
 * subclass's workflow header on each access, and Inbox compares these colors when deriving its
 * extra theme colors.
 */
using System;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Communication.DC.DataStructures;

namespace ElbeRix.Flow.Client.Runtime.Menu
{
    public abstract class ResumableWorkflow
    {
        private RuntimeSession session;
        private string title;
        private string description;
        private bool isStarred;
        private bool isImportant;
        private DateTime timestamp;

        protected ResumableWorkflow(string title, string description, bool starred, bool important, DateTime timestamp, RuntimeSession session)
        {
            this.title = title;
            this.description = description;
            this.isStarred = starred;
            this.isImportant = important;
            this.timestamp = timestamp;
            this.session = session;
        }

        protected RuntimeSession Session
        {
            get { return session; }
        }

        public string Title
        {
            get { return title; } 
            private set { title = value; }
        }

        public string Description
        {
            get { return description; }
            private set { description = value; }
        }

        public string ThemeColor
        {
            // Read from the header on every access, so a subclass must return a non-null header
            // for this and IconString to work.
            get { return WorkflowHeader.ThemeColor; }
        }

        public string IconString
        {
            get{ return WorkflowHeader.IconIdentifier;}
        }

        public bool IsStarred
        {
            get { return isStarred; }
            private set { isStarred = value; }
        }

        public bool IsImportant
        {
            get { return isImportant; }
            private set { isImportant = value; }
        }

        public DateTime Timestamp
        {
            get { return timestamp; }
            private set { timestamp = value; }
        }

        public abstract string Identifier { get; }
        /// <summary>
        /// Subclasses return the job the session supplies for this entry; for handed-over entries
        /// it is picked up or resumed by handover identity.
        /// </summary>
        public abstract Job Take();
        public abstract ResumableWorkflowType Type { get; }
        public abstract SharedWorkflowHeader WorkflowHeader { get; }
        public abstract bool IsRunning { get; }
        /// <summary>
        /// Each subclass answers this by asking its session about the underlying execution.
        /// </summary>
        public abstract bool IsConsumed { get; }
    }
}
