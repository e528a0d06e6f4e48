/*
 * Implements the home navigation view model, registered with a home navigation presenter on
 * construction. The presenter supplies the user name, server name, offline-workflow flag and
 * banner colour. The presenter can later update the offline flag or request a transition back to
 * login, which this class raises as TransitionedToLoginView. LogOut hands control to the
 * presenter's logout handler.
 */
using System;
using ElbeRix.Flow.Client.Presenter.DeepLink;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
// ReSharper disable MemberCanBePrivate.Global

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class HomeNavControllerViewModel : ViewModel, IHomeNavControllerView
    {
        private bool _hasOfflineWorkflows;
        private readonly IDialogViewer _dialogViewer;
        private readonly IHomeNavControllerPresenter _presenter;

        public string UserName { get; set; }
        public string ServerName { get; set; }
        public ColorCode BannerColor { get; private set; }
        public IHomeNavControllerStrings HomeNavControllerStrings { get; }

        /// <summary>
        /// The setter raises a change notification on every assignment, including one that sets the
        /// same value again, so the offline indicator binding re-reads it.
        /// </summary>
        public bool HasOfflineWorkflows
        {
            get => _hasOfflineWorkflows;
            set
            {
                _hasOfflineWorkflows = value;
                RaisePropertyChanged(nameof(HasOfflineWorkflows));
            }
        }

        public event EventHandler TransitionedToLoginView;

        public HomeNavControllerViewModel(IHomeNavControllerPresenter presenter, IDialogViewer dialogViewer, IHomeNavControllerStrings strings)
        {
            _dialogViewer = dialogViewer;
            _presenter = presenter;
            _presenter.Enrol(this);
            // Initialization is started only after enrolment, so that the presenter already holds
            // this view.
            _presenter.OnInitialize.Start();
            HomeNavControllerStrings = strings;
        }

        public void Initialize(string userName, string serverName, bool hasOfflineWorkflows, ColorCode bannerColor, IExternalScanner externalScanner)
        {
            UserName = userName;
            ServerName = serverName;
            HasOfflineWorkflows = hasOfflineWorkflows;
            BannerColor = bannerColor;
        }

        public void UpdateOfflineVisibility(bool hasOfflineWorkflows)
        {
            HasOfflineWorkflows = hasOfflineWorkflows;
        }

        public void StartWorkflowFromDeepLinkQuestion(DeepLinkEvent deepLinkEvent)
        {
        }
        
        void IHomeNavControllerView.TransitionToExecutionView(Guid jobId) { }

        public void LogOut()
        {
            // Passes the dialog viewer to the presenter's logout handler along with the request.
            _presenter.OnLogout.Start(_dialogViewer);
        }


        /// <summary>
        /// Implemented explicitly on IView, so callers reach it only through that interface; it
        /// raises TransitionedToLoginView for any subscribers.
        /// </summary>
        void IView.TransitionToLoginView()
        {
            TransitionedToLoginView?.Invoke(this, EventArgs.Empty);
        }
    }
}
