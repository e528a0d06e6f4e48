/*
 * Holds one gallery entry's name, extension, stored-content reference and deletable flag,
 * defaulting to empty strings and Guid.Empty.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public class FileGalleryFile
    {
        public string Name { get; set; } = String.Empty;
        public string Extension { get; set; } = String.Empty;
        public Guid FileReferenceIdentity { get; set; } = Guid.Empty;
        public bool IsDeletable { get; set; }
    }
}
