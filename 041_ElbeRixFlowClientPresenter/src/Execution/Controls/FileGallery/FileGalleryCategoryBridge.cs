/*
 * Adapts a file category to the category presenter's querist and mutator. It keeps its own
 * collapsed flag, starting from the category's DefaultCollapsed value. Open and Close run the
 * supplied group action before updating that flag, so Collapsed reports the last state requested
 * rather than rereading the category.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public class FileGalleryCategoryBridge : IFileGalleryCategoryMutator, IFileGalleryCategoryQuerist
    {
        private readonly FileGalleryFileCategory _fileCategory;
        private readonly Action _openGroup;
        private readonly Action _closeGroup;
        private bool _collapsed;

        public FileGalleryCategoryBridge(FileGalleryFileCategory fileCategory, Action openGroup, Action closeGroup)
        {
            _fileCategory = fileCategory;
            _openGroup = openGroup;
            _closeGroup = closeGroup;
            _collapsed = _fileCategory.DefaultCollapsed;
        }

        public void Open()
        {
            _openGroup();
            _collapsed = false;
        }

        public void Close()
        {
            _closeGroup();
            _collapsed = true;
        }

        public string GroupName()
        {
            return _fileCategory.Name;
        }

        public bool Collapsed()
        {
            return _collapsed;
        }
    }
}
