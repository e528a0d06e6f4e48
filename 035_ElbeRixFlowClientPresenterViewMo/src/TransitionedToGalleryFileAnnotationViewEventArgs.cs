/*
 * Event data for a transition to the gallery file annotation view, carrying the file instance ID
 * and its file extension type, both stored as given.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToGalleryFileAnnotationViewEventArgs
        : EventArgs
    {
        public TransitionedToGalleryFileAnnotationViewEventArgs(Guid instanceId, FileExtensionType fileExtensionType)
        {
            InstanceId = instanceId;
            FileExtensionType = fileExtensionType;
        }

        public Guid InstanceId { get; }

        public FileExtensionType FileExtensionType { get; }
    }
}
