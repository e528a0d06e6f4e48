/*
 * Carries a help request status together with a response comment.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedHelpRequestUpdatedProperties
    {
        public SharedHelpRequestStatus Status { set; get; }

        public String ResponseComment { set; get; }
    }
}
