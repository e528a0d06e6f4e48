/*
 * Groups gallery files under a category name, with a flag for whether the group starts collapsed;
 * the file list defaults to empty.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public class FileGalleryFileCategory
    {
        public IEnumerable<FileGalleryFile> Files { get; set; } = new List<FileGalleryFile>();
        public string Name { get; set; } = string.Empty;
        public bool DefaultCollapsed { get; set; }
    }
}
