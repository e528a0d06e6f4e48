/*
 * Base class for control presenters that keeps its view behind an IIndirect reference. That
 * reference starts uninitialized and is replaced each time a view enrols. The constructor wires
 * three startable commands. Initialization posts the abstract Initialize to the view, while
 * scanned values and external app results go to virtual hooks that do nothing unless a subclass
 * overrides them.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public abstract class ControlPresenter<TView> : IControlPresenter<TView>, IControlPresenter
    {
        public IStartableCommand OnInitialize
        {
            get;
        }

        public IStartableCommand<string> OnReceiveScannedValue
        {
            get;
        }

        public IStartableCommand<ExternalAppResultModel> OnExternalAppResult
        {
            get;
        }

        protected IIndirect<TView> View
        {
            get;
            private set;
        }

        public virtual bool WantsScanningFocus => false;

        public virtual bool WantsExternalResult => false;

        protected ControlPresenter()
        {
            View = Uninitialized.Of<TView>();
            OnReceiveScannedValue = new ActionStartableCommand<string>(ReceiveScannedValue);
            OnExternalAppResult = new ActionStartableCommand<ExternalAppResultModel>(ExternalAppResult);
            OnInitialize = new ActionStartableCommand(delegate
            {
                View.Post(Initialize);
            });
        }

        public Unenroller Enrol(TView view)
        {
            EnrolmentState state = new EnrolmentState();
            // The lambda captures this call's own state, so each Enrol binds View to a fresh
            // IsEnrolled check, and the returned Unenroller controls only that state.
            View = Initialized.Of(view, () => state.IsEnrolled);
            return new Unenroller(state);
        }

        protected virtual void ReceiveScannedValue(string value)
        {
        }

        protected virtual void ExternalAppResult(ExternalAppResultModel resultModel)
        {
        }

        public abstract void Initialize(TView view);
    }

}
