/*
 * View model for one file in a file gallery, with delete, edit and preview commands that forward
 * to presenter requests. Initialize sets the name, the type and the flags and derives each
 * command's enabled state from them. UpdateIsDownloading afterwards keeps preview in step with the
 * download state.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Windows.Input;
    using Execution.Controls;
    using Execution.Controls.FileGallery;
    using Execution.Controls.FileGallery.File;

    public class FileGalleryFileViewModel : ControlViewModel, IFileGalleryFileView
    {
        private readonly Cmd _deleteCmd;
        private readonly Cmd _previewCmd;
        private readonly Cmd _editCmd;

        public FileGalleryFileViewModel(
            IFileGalleryFilePresenter presenter,
            Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            // All three commands start disabled. Initialize then enables delete, edit and preview,
            // depending on the values it receives.
            _deleteCmd = new Cmd(() => presenter.OnRequestRemoveFile.Run(), false);
            // The edit command is enabled by Initialize when IsAnnotationEditable is
            // true.
            _editCmd = new Cmd(() => presenter.OnRequestEdit.Run(), false);
            _previewCmd = new Cmd(() => presenter.OnRequestFileViewer.Run(), false);
            // The commands are built before Enrol, so they already exist before the presenter can
            // reach Initialize.
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public bool IsDownloading { get; private set; }

        public bool IsAnnotationEditable { get; private set; }

        public bool IsDeletable { get; private set; }

        public FileGalleryFileType FileType { get; private set; }

        public string Name { get; private set; }

        public ICommand DeleteCommand => _deleteCmd;

        public ICommand EditCommand => _editCmd;

        public ICommand PreviewCommand => _previewCmd;

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        public void Initialize(string name, FileGalleryFileType fileType, bool deletable, bool isDownloading, bool isAnnotationEditable)
        {
            Name = name;
            FileType = fileType;
            IsDeletable = deletable;
            IsDownloading = isDownloading;
            IsAnnotationEditable = isAnnotationEditable;
            // Each command follows one flag: delete follows deletable, edit follows
            // isAnnotationEditable, and preview is the inverse of isDownloading. For example, a
            // deletable file that is still downloading has delete enabled and preview disabled.
            _deleteCmd.Enabled = deletable;
            _editCmd.Enabled = isAnnotationEditable;
            _previewCmd.Enabled = !isDownloading;
        }

        public void UpdateIsDownloading(bool isDownloading)
        {
            // Enables preview once a download ends and disables it while one runs; delete and edit
            // keep what Initialize gave them.
            _previewCmd.Enabled = !isDownloading;
            IsDownloading = isDownloading;
            // IsDownloading gets a notice, but Name, FileType, IsDeletable and
            // IsAnnotationEditable never do, because only Initialize sets them.
            RaisePropertyChanged(nameof(IsDownloading));
        }
    }
}
