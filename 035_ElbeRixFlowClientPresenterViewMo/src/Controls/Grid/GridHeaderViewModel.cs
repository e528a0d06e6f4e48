/*
 * View model for a grid's header bar, holding the title, view mode, filter text, busy flag and
 * camera-scan support. Like the other control view models, it enrols with its presenter and starts
 * OnInitialize in its constructor. Initialize sets all five values without notification.
 * UpdateViewMode and UpdateBusyness each change one value and raise PropertyChanged so bound views
 * refresh.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Header;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid
{
    public class GridHeaderViewModel : ControlViewModel, IGridHeaderView
    {
        public GridHeaderViewModel(IGridHeaderPresenter presenter, Action<IControlPresenter> presenterGotFocus)
            : base(presenter, presenterGotFocus)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        public bool SupportCameraScan { get; private set; }
        public bool Busy { get; private set; }
        public string Filter { get; private set; }
        public GridViewMode ViewMode { get; private set; }
        public string Title { get; private set; }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        /// <summary>
        /// Title, Filter and SupportCameraScan have no update method here, so they keep the values
        /// set by this call.
        /// </summary>
        public void Initialize(string title, GridViewMode viewMode, string filter, bool isBusy, bool supportCameraScan)
        {
            Title = title;
            ViewMode = viewMode;
            Filter = filter;
            Busy = isBusy;
            SupportCameraScan = supportCameraScan;
        }

        public void UpdateViewMode(GridViewMode viewMode)
        {
            ViewMode = viewMode;
            // The string must match the property name exactly, or bindings to ViewMode will not
            // refresh.
            RaisePropertyChanged("ViewMode");
        }

        public void UpdateBusyness(bool isBusy)
        {
            Busy = isBusy;
            RaisePropertyChanged("Busy");
        }
    }
}
