/*
 * Connects an annotation presenter to the UI. The constructor enrols this view model with the
 * presenter and starts initialization. Save hands a stream-producing function to the presenter's
 * OnSave inside the load mask. Presenter callbacks switch load-mask busyness, store Value, and
 * raise OnStarted or OnClosed for the view to react to.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Annotation;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class AnnotationViewModel : ViewModel, IAnnotationView
    {
        private readonly IAnnotationPresenter _presenter;
        private readonly Cmd<Func<Task<Stream>>> _onSaveCmd;

        public AnnotationViewModel(IAnnotationPresenter presenter)
        {
            _presenter = presenter;
            // The command's argument is the function that produces the annotation stream. It goes
            // to OnSave unchanged, and the run is wrapped by InLoadMask with this view model.
            _onSaveCmd = new Cmd<Func<Task<Stream>>>(
                func => _presenter.OnSave.InLoadMask(this).Run(func),
                true
            );
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public System.Windows.Input.ICommand SaveCommand => _onSaveCmd;

        public event EventHandler OnStarted;

        public event EventHandler OnClosed;

        public Func<Task<Stream>> Value { get; set; }

        public void Initialize(bool busy)
        {
            SetLoadMaskBusyness(busy);
        }

        public Task Started(Func<Task<Stream>> value)
        {
            Value = value;
            OnStarted?.Invoke(this, EventArgs.Empty);

            return Task.CompletedTask;
        }

        public void UpdateProcess(bool busy)
        {
            SetLoadMaskBusyness(busy);
        }

        public void Close()
        {
            OnClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Start()
        {
            _presenter.OnStarted.Run();
        }
    }
}
