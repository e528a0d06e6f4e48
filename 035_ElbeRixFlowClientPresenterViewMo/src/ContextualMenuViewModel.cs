/*
 * A view model for a contextual menu that registers itself with its presenter and then starts the
 * presenter's initialization. The presenter passes the workflow and menu items back through
 * Initialize. Clicks arrive through a typed command, and SetStateAndRun records the menu in the
 * shared transition state before it runs an action.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public partial class ContextualMenuViewModel : ViewModel, IContextualMenuView
    {
        private readonly IContextualMenuPresenter _presenter;
        private readonly ILoadMask _loadMask;
        private readonly HomeTransitionState _homeTransitionState;
        /// <summary>
        /// This menu id is written into the shared transition state each time SetStateAndRun is
        /// called.
        /// </summary>
        private readonly IMaybe<MenuId> _menuId;

        public Workflow Workflow { get; set; }
        /// <summary>
        /// This starts as an empty list, so bindings have something to enumerate before Initialize
        /// runs.
        /// </summary>
        public IReadOnlyList<ContextualMenuItem> MenuItems { get; set; } = new List<ContextualMenuItem>();

        public ContextualMenuViewModel(
            ILoadMask loadMask,
            IContextualMenuPresenter presenter,
            HomeTransitionState homeTransitionState,
            IMaybe<MenuId> menuId)
        {
            _loadMask = loadMask;
            _presenter = presenter;
            _homeTransitionState = homeTransitionState;
            _menuId = menuId;
            // Enrol comes before OnInitialize.Start, so the presenter already has this view
            // registered when initialization begins.
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();

        }

        public void Initialize(Workflow workflow, List<ContextualMenuItem> menuItems)
        {
            Workflow = workflow;
            MenuItems = menuItems;
            // The properties have plain setters that raise no notification, so both changes are
            // announced here explicitly.
            RaisePropertyChanged(nameof(Workflow));
            RaisePropertyChanged(nameof(MenuItems));
        }

        /// <summary>
        /// Each read builds a new command that is always enabled. The clicked item's type is the
        /// command parameter.
        /// </summary>
        public ICommand ClickCommand =>
            new Cmd<ContextualMenuItemType>(
                t => ContextualItemClicked(t),
                true);

        //weakness of MVVM keeping util of state below
        private Task SetStateAndRun(Func<Task> func)
        {
            // The state is set before func is called, so the action sees this menu id with both
            // Guid slots left empty.
            _homeTransitionState.Set(Actually.No<Guid>(), _menuId, Actually.No<Guid>());
            return func();
        }
    }
}
