/*
 * Connects a menu selection view to a querist, which supplies the prompt, values and selected
 * index, and to a mutator, which changes the index. Initialize fills the view; later refreshes
 * from the base class post the current values and index to the view. The view's two commands write
 * a changed index and, when the output is acceptable, report completion.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.MenuSelection
{
    public class MenuSelectionPresenter : RefreshableControlPresenter<IMenuSelectionView>, IMenuSelectionPresenter
    {
        private readonly IMenuSelectionQuerist _querist;
        private readonly IMenuSelectionMutator _mutator;
        private readonly IMenuSelectionStrings _strings;
        private readonly IControlCompletedListener _completedListener;
        private readonly bool _shouldGetAutoFocus;
        private bool _hasBeenInitializedBefore = false;

        public MenuSelectionPresenter(
            IMenuSelectionQuerist querist,
            IMenuSelectionMutator mutator,
            ISubscribable refreshValueSubscribable,
            IMenuSelectionStrings strings,
            IControlCompletedListener completedListener,
            bool shouldGetAutoFocus
            )
            : base(refreshValueSubscribable)
        {
            _querist = querist;
            _mutator = mutator;
            _strings = strings;
            _completedListener = completedListener;
            _shouldGetAutoFocus = shouldGetAutoFocus;

            OnSelectedValue = new ActionStartableCommand<int>(SelectedValue);
            OnCompleted = new ActionStartableCommand(Completed);
        }

        public IStartableCommand<int> OnSelectedValue { get; }

        public IStartableCommand OnCompleted { get; }

        public override void Initialize(IMenuSelectionView view)
        {
            view.Initialize(
                _querist.Prompt(),
                _querist.Values(),
                _querist.SelectedIndex(),
                _strings,
                FocusControl()
                );
            // Set only after FocusControl has been read, so only the first initialization can take
            // focus; a later Initialize does not.
            _hasBeenInitializedBefore = true;
        }

        protected override void UpdateView()
        {
            View.Post(v => v.Update(_querist.Values(), _querist.SelectedIndex()));
        }

        private bool FocusControl()
        {
            return !_hasBeenInitializedBefore && _shouldGetAutoFocus;
        }

        private void SelectedValue(int index)
        {
            // Choosing the already selected index makes no mutator call.
            if (index != _querist.SelectedIndex())
            {
                _mutator.SetSelectedIndex(index);
            }
        }

        private void Completed()
        {
            // Completion is ignored while the querist rejects the output.
            if (_querist.IsOutputAcceptable())
            {
                _completedListener.ControlCompleted(this);
            }
        }
    }
}
