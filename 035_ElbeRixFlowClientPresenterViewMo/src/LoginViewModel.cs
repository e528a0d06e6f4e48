/*
 * Backs the login screen and acts as the view its presenter drives. The constructor enrols with
 * the presenter, starts its initialization and builds commands that forward user actions to the
 * presenter: login by name, login by OpenId, disconnect and starting the view. The presenter
 * pushes server details, login options and busy state back through the ILoginView members, and
 * asks for screen changes through the Transition methods, which only raise events for the owner.
 * Most explicit interface members stay hidden from bindings and are reached only through
 * ILoginView.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class LoginViewModel : ViewModel, ILoginView
    {
        public event EventHandler<TransitionToCredentialsViewEventArgs> TransitionedToCredentialsView;
        public event EventHandler TransitionedToUnconnectedView;
        public event EventHandler TransitionedToHomeView;

        private readonly Cmd _loginByNameCmd;
        private readonly Cmd _disconnectCmd;
        private readonly Cmd _openIdLoginCmd;
        private readonly Cmd _onStartedCmd;

        public LoginViewModel(ILoginViewPresenter presenter, IDialogViewer dialogViewer)
        {
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
            
            // The name is reported to the presenter first and then used to log in, both from the
            // value bound at the moment the command runs; an empty name is passed on as is.
            _loginByNameCmd = new Cmd(() =>
            {
                presenter.OnChangeUserName.Start(UserName);
                presenter.OnLoginByUserName.Start(UserName);
            }, true);
            // The dialog viewer from construction is handed over on each run so the presenter can
            // show dialogs, for example a confirmation, while disconnecting.
            _disconnectCmd = new Cmd(() => presenter.OnDisconnect.Start(dialogViewer), true);
            _openIdLoginCmd = new Cmd(() => presenter.OnLoginByOpenId.Start(), true);
            // StartView always starts in regular mode; no other InitializationMode is used here.
            _onStartedCmd = new Cmd(() => presenter.OnStarted.Start(InitializationMode.RegularStart), true);
        }
        
        /// <summary>
        /// Computed from UserName; no change notification is raised for this value, so bindings to
        /// it do not refresh on their own.
        /// </summary>
        public bool CanLogin
        {
            get
            {
                return !string.IsNullOrEmpty(UserName);
            }
        }
        public string UserName { get; set; }
        public string ServerAddress { get; private set; }
        public string ServerName { get; private set; }
        public bool CanUseOpenIdConnect { get; private set; }
        public bool CanUseNormalLogin { get; private set; }

        public System.Windows.Input.ICommand Login
        {
            get
            {
                return _loginByNameCmd;
            }
        }
        public System.Windows.Input.ICommand Disconnect
        {
            get
            {
                return _disconnectCmd;
            }
        }
        public System.Windows.Input.ICommand LoginOpenId
        {
            get
            {
                return _openIdLoginCmd;
            }
        }
        public System.Windows.Input.ICommand StartView
        {
            get
            {
                return _onStartedCmd;
            }
        }
        
        /// <summary>
        /// Assigns through private setters and raises no property notifications, so bindings read
        /// these values only when they next query them.
        /// </summary>
        void ILoginView.Initialize(string memorizedUserName, bool canUseOpenIdConnect, bool canUseNormalLogin, bool canUseAzure, string serverName, string serverAddress, IExternalScanner externalScanner)
        {
            UserName = memorizedUserName;
            CanUseOpenIdConnect = canUseOpenIdConnect;
            CanUseNormalLogin = canUseNormalLogin;
            ServerName = serverName;
            ServerAddress = serverAddress;
        }

        void ILoginView.StartOpenIdLogin()
        {
            // Runs the same command as the OpenId button, so a login started by the presenter
            // follows the same path as one started by the user.
            _openIdLoginCmd.Execute(null);
        }

        public void UpdateBusyness(bool busy)
        {
            // Busy state is shown with the base class load mask, not a property of this class.
            SetLoadMaskBusyness(busy);
        }

        public void UpdateUserName(string userName)
        {
            UserName = userName;
            // Setting UserName directly raises nothing, so this call notifies bindings itself;
            // CanLogin gets no notification here either.
            RaisePropertyChanged(nameof(UserName));
        }

        void ILoginView.TransitionToCredentialsView(FlowServerAddress serverAddress, string userId, LoginType type, string bearer)
        {
            TransitionedToCredentialsView?.Invoke(
                this,
                new TransitionToCredentialsViewEventArgs(serverAddress, userId, type, bearer));
        }

        void ILoginView.TransitionToHomeView()
        {
            TransitionedToHomeView?.Invoke(this, EventArgs.Empty);
        }

        void ILoginView.TransitionToUnconnectedView()
        {
            TransitionedToUnconnectedView?.Invoke(this, EventArgs.Empty);
        }
    }
}
