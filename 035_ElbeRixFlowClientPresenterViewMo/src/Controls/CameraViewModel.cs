/*
 * Backs a camera or file-capture control. Initialize stores the strings, prompt, camera
 * availability and processing flag, then runs OnStarted. Started and UpdateValue hand back an
 * optional stream-producing function and raise OnValueUpdated, and UpdateProcess switches
 * Processing. Save passes captured file data to the presenter inside the load mask and then raises
 * OnClose, while Edit starts the presenter's edit action.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using ElbeRix.Framework.Util;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class CameraViewModel : ControlViewModel, ICameraView
    {
        private readonly ICameraPresenter _presenter;
        private readonly Cmd<FileInputData> _onSaveCmd;
        private readonly Cmd _onEditCmd;

        public CameraViewModel(ICameraPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _onSaveCmd = new Cmd<FileInputData>(
                file => _presenter.OnSave.InLoadMask(this).Run(file).ContinueWith(_ => OnClose?.Invoke(this, EventArgs.Empty)),
                true
            );
            _onEditCmd = new Cmd(() => _presenter.OnEdit.Start(), true);
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public event EventHandler OnClose;

        public event EventHandler OnValueUpdated;

        public string Prompt { get; private set; }

        public bool CanUseCamera { get; private set; }

        public ICameraStrings Strings { get; private set; }

        public bool Processing { get; private set; }

        /// <summary>
        /// Value and File report changes only through OnValueUpdated, not through property
        /// notifications.
        /// </summary>
        public IMaybe<Func<Task<Stream>>> Value { get; private set; }

        public FileInputData File { get; private set; }

        public System.Windows.Input.ICommand SaveCommand => _onSaveCmd;

        public System.Windows.Input.ICommand EditCommand => _onEditCmd;

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public void Initialize(ICameraStrings strings, string prompt, bool canUseCamera, bool processing)
        {
            Strings = strings;
            Prompt = prompt;
            CanUseCamera = canUseCamera;
            Processing = processing;
            _presenter.OnStarted.Run();
        }

        public Task Started(IMaybe<Func<Task<Stream>>> fileStream)
        {
            // Started replaces Value but leaves File as it was; only UpdateValue sets both.
            Value = fileStream;
            OnValueUpdated?.Invoke(this, EventArgs.Empty);

            return Task.CompletedTask;
        }

        public Task UpdateValue(FileInputData data, IMaybe<Func<Task<Stream>>> fileStream)
        {
            File = data;
            Value = fileStream;
            OnValueUpdated?.Invoke(this, EventArgs.Empty);

            return Task.CompletedTask;
        }

        public void UpdateProcess(bool busy)
        {
            // Processing is the only property in this class that raises a change notification.
            Processing = busy;
            RaisePropertyChanged(nameof(Processing));
        }
    }
}
