/*
 * View model for a file gallery's add button. After the constructor enrols and starts
 * initialization, Initialize takes the strings, camera availability, has-files and busy flags, the
 * multi-add permission and the allowed file types. AddFiles forwards the chosen files to
 * OnAddFiles, and a request for a size choice reaches the view as the PromptedSizeDecision event.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;
    using ICommand = System.Windows.Input.ICommand;
    using Execution.Controls;
    using Execution.Controls.FileGallery;
    using Execution.Controls.FileGallery.Button;
    using Shared;
    using Shared.FileProvider;

    public class FileGalleryButtonViewModel : ControlViewModel, IFileGalleryButtonView
    {
        private readonly Cmd<IEnumerable<FileInputData>> _addFilesCmd;

        public FileGalleryButtonViewModel(
            IFileGalleryButtonPresenter presenter,
            Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            // The command is built before Enrol, so it already exists when the presenter first
            // holds this view; the files arrive as the command parameter and go straight to
            // OnAddFiles.
            _addFilesCmd = new Cmd<IEnumerable<FileInputData>>(f => presenter.OnAddFiles.Run(f), true);

            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public bool Busy { get; private set; }
        public bool HasFiles { get; private set; }
        public bool CanUseCamera { get; private set; }
        public IFileGalleryStrings Strings { get; private set; }
        public bool AllowAddMany { get; private set; }
        public IReadOnlyList<string> AllowedFileTypes { get; private set; }

        public ICommand AddFiles => _addFilesCmd;

        public event EventHandler<PromptSizeDecisionEventArgs> PromptedSizeDecision;

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        public void Initialize(IFileGalleryStrings strings, bool canUseCamera, bool hasFiles, bool busy, bool allowAddMany, IReadOnlyList<string> allowedFileTypes)
        {
            Strings = strings;
            CanUseCamera = canUseCamera;
            HasFiles = hasFiles;
            Busy = busy;
            AllowAddMany = allowAddMany;
            AllowedFileTypes = allowedFileTypes;
        }

        /// <summary>
        /// The presenter's callback travels inside the event args. With no subscriber the event is
        /// not raised and the callback is never invoked, so no size mode comes back.
        /// </summary>
        public void PromptSizeDecision(Action<FileSizeMode> mode) => PromptedSizeDecision?.Invoke(this, new PromptSizeDecisionEventArgs(mode));

        /// <summary>
        /// Only Busy is announced here; the values set by Initialize raise no notice.
        /// </summary>
        public void UpdateProcess(bool busy)
        {
            Busy = busy;
            RaisePropertyChanged(nameof(Busy));
        }
    }
}
