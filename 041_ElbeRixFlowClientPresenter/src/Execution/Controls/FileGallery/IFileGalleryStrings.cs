/*
 * Supplies the gallery's display strings: the choose dialog message and title, library and camera
 * options, add-file and browse labels and a drop area text, on top of everything inherited from
 * IResizeStrings.
 */
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public interface IFileGalleryStrings : IResizeStrings
    {
        string ChooseMessage { get; }
        string ChooseTitle { get; }
        string Library { get; }
        string Camera { get; }
        string AddFile { get; }
        string FileDropAreaText { get; }
        string Browse { get; }
    }
}
