/*
 * View model for a collapsible file gallery category with a title; CollapseCommand asks the
 * presenter to flip the collapsed state.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Windows.Input;
    using Execution.Controls;
    using Execution.Controls.FileGallery.Category;

    public class FileGalleryCategoryViewModel : ControlViewModel, IFileGalleryCategoryView
    {
        private readonly Cmd _collapseCmd;

        public FileGalleryCategoryViewModel(
            IFileGalleryCategoryPresenter presenter,
            Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            // Asks for the opposite of Collapsed but leaves the property alone; it changes only
            // through Initialize or UpdateCollapsed. For example, while Collapsed is false, the
            // command starts OnGroupClick with true.
            _collapseCmd = new Cmd(() => presenter.OnGroupClick.Start(!Collapsed));
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public bool Collapsed { get; private set; }

        public string Title { get; private set; }

        public ICommand CollapseCommand => _collapseCmd;

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        public void Initialize(string title, bool collapsed)
        {
            Title = title;
            Collapsed = collapsed;
        }

        public void UpdateCollapsed(bool collapsed)
        {
            Collapsed = collapsed;
            RaisePropertyChanged(nameof(Collapsed));
        }
    }
}
