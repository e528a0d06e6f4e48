/*
 * Presents a group of user-step buttons that each lead to an exit. When the view initializes, it
 * receives the button items. A click's integer argument goes straight to the takeExit delegate,
 * and enabledness refreshes are posted through the View indirection inherited from
 * ControlPresenter. CreateSelector wraps this presenter so that a control mapper can dispatch on
 * it.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls
{
    public class CombinedUserStepButtonsPresenter : ControlPresenter<ICombinedUserStepButtonsView>, ICombinedUserStepButtonsPresenter, IControlPresenter<ICombinedUserStepButtonsView>, IControlPresenter, IStepButtonPresenter
    {
        private readonly IReadOnlyList<UserStepButtonItem> _buttonItems;

        private readonly Func<int, Task> _takeExit;

        public IUICommand<int> OnClicked
        {
            get;
        }

        public CombinedUserStepButtonsPresenter(IReadOnlyList<UserStepButtonItem> buttonItems, Func<int, Task> takeExit)
        {
            _buttonItems = buttonItems;
            _takeExit = takeExit;
            OnClicked = new UICommand<int>(OnButtonClicked);
        }

        public override void Initialize(ICombinedUserStepButtonsView view)
        {
            view.Initialize(_buttonItems);
        }

        public void UpdateEnabledness()
        {
            View.Post(delegate (ICombinedUserStepButtonsView v)
            {
                v.UpdateEnabledness();
            });
        }

        private Task OnButtonClicked(int arg)
        {
            return _takeExit(arg);
        }

        public IControlSelector CreateSelector()
        {
            // Each call returns a new selector bound to this presenter.
            return new CombinedUserStepButtonSelector(this);
        }
    }
}
