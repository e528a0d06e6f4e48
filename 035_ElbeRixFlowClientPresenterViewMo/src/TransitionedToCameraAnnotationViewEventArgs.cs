/*
 * Event data carrying the camera instance ID for a transition to the camera annotation view,
 * stored as given.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToCameraAnnotationViewEventArgs
        : EventArgs
    {
        public TransitionedToCameraAnnotationViewEventArgs(CameraInstanceId instanceId)
        {
            InstanceId = instanceId;
        }

        public CameraInstanceId InstanceId { get; }
    }
}
