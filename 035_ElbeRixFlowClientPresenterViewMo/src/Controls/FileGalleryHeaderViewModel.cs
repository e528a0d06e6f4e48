/*
 * View model for a file gallery header that holds only a title. The title is set through
 * Initialize after the constructor enrols with the presenter and starts its initialization, and no
 * change notice is raised for it.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using Execution.Controls;
    using Execution.Controls.FileGallery.Header;

    public class FileGalleryHeaderViewModel : ControlViewModel, IFileGalleryHeaderView
    {
        public FileGalleryHeaderViewModel(
            IFileGalleryHeaderPresenter presenter,
            Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public string Title { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        public void Initialize(string title) => Title = title;
    }
}
