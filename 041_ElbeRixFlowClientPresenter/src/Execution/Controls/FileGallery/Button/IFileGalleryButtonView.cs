/*
 * Initialize takes strings, camera availability, file presence, busy state, multi-add permission
 * and allowed file types as a read-only list; PromptSizeDecision hands the view a callback for
 * reporting the chosen FileSizeMode.
 */
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button
{
    public interface IFileGalleryButtonView
    {
        void Initialize(IFileGalleryStrings strings, bool canUseCamera, bool hasFiles, bool busy, bool allowAddMany, IReadOnlyList<string> allowedFileTypes);
        void PromptSizeDecision(Action<FileSizeMode> mode);
        void UpdateProcess(bool busy);
    }
}
