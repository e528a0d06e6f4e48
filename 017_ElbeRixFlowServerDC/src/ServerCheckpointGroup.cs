/*
 * Bundles a sequence of checkpoints with a single report time. Items stays null until assigned,
 * because the constructor sets nothing.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC
{
    public class ServerCheckpointGroup
    {
        #region Constructors

        public ServerCheckpointGroup()
        {
            
        }
        #endregion Constructors

        #region Public Properties

        public IEnumerable<ServerCheckpoint> Items { get; set; }
        public DateTime Reported { get; set; }

        #endregion Public Properties
    }
}
