/*
 * Event data carrying the signature instance ID for a transition to the signature view, stored as
 * given.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToSignatureViewEventArgs : EventArgs
    {
        public TransitionedToSignatureViewEventArgs(SignatureInstanceId instanceId)
        {
            InstanceId = instanceId;
        }

        public SignatureInstanceId InstanceId { get; }
    }
}
