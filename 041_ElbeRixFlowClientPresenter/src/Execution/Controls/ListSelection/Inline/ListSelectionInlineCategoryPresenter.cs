/*
 * Presents the view for one inline category header. Initialize shows the title, or an empty string
 * when there is none, together with the current collapsed state. A short toggle goes through the
 * mutator and then posts the re-read collapsed state to the view, while a long toggle only calls
 * the mutator and posts nothing here. The presenter asks for scanning focus and passes each
 * scanned value, together with itself, to the supplied callback.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public class ListSelectionInlineCategoryPresenter : ControlPresenter<IListSelectionInlineCategoryView>, IListSelectionInlineCategoryPresenter
    {
        private readonly IListSelectionInlineCategoryQuerist _querist;
        private readonly IListSelectionInlineCategoryMutator _mutator;
        private readonly Action<IControlPresenter, string> _handleScanned;

        public ListSelectionInlineCategoryPresenter(
            IListSelectionInlineCategoryQuerist querist,
            IListSelectionInlineCategoryMutator mutator,
            Action<IControlPresenter, string> handleScanned
        )
        {
            _querist = querist;
            _mutator = mutator;
            _handleScanned = handleScanned;
            OnToggle = new ActionStartableCommand(Toggle);
            OnLongToggle = new ActionStartableCommand(LongToggle);
        }

        public IStartableCommand OnToggle { get; }

        public IStartableCommand OnLongToggle { get; }

        public override void Initialize(IListSelectionInlineCategoryView view)
        {
            view.Initialize(_querist.Title().Otherwise(string.Empty), _querist.IsCollapsed());
        }

        private void Toggle()
        {
            _mutator.Toggle();
            // The state is read after the mutator ran, so the view shows the result of the toggle
            // rather than the state before it.
            View.Post(v => v.Update(_querist.IsCollapsed()));
        }

        private void LongToggle()
        {
            _mutator.LongToggle();
        }

        public override bool WantsScanningFocus => true;

        protected override void ReceiveScannedValue(string value) => _handleScanned(this, value);

        public override string ToString() => "Category: " + _querist.Title().Otherwise("<none>");
    }
}
