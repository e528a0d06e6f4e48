/*
 * Plain data holder for one reported checkpoint: its title and text, the workflow header and user
 * it belongs to, and when it was reported. The empty constructor sets nothing.
 */
using System;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerCheckpoint
    {
        #region Constructors

        public ServerCheckpoint()
        {
            
        }
        #endregion Constructors

        #region Public Properties

        public string Title { get; set; }
        public string Text { get; set; }
        public SharedWorkflowHeader WorkflowHeader { get; set; }
        public ServerUser User { get; set; }
        public DateTime Reported { get; set; }

        #endregion Public Properties
    }
}
