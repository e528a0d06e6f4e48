/*
 * Implements the credentials screen's view model, driven by a credentials presenter. The
 * constructor registers the instance with the presenter and starts its initialization. The
 * presenter then calls back through the explicit ICredentialsView members to supply entries,
 * update whether login is allowed, show errors as message dialogs and signal navigation home.
 * Login brackets the presenter's login flow with the load mask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
// ReSharper disable MemberCanBePrivate.Global

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class ExternalCredentialsViewModel : ViewModel, ICredentialsView
    {
        private readonly ICredentialsViewPresenter _presenter;
        private readonly IDialogViewer _dialogViewer;

        public ExternalCredentialsViewModel(ICredentialsViewPresenter presenter, IDialogViewer dialogViewer)
        {
            _presenter = presenter;
            _dialogViewer = dialogViewer;

            // Enrolment comes before starting initialization so that the presenter holds this view
            // before any initialization work runs.
            _presenter.Enrol(this);

            _presenter.OnInitialize.Start();
        }

        public IReadOnlyList<CredentialEntryViewModel> CredentialEntries { get; private set; }

        public bool CanLogin { get; private set; }

        public IExternalScanner ExternalScanner { get; private set; }

        void ICredentialsView.DisplayCredentialError(string message)
        {
            _dialogViewer.ShowMessageDialog(message, Actually.No<string>());
        }

        void ICredentialsView.Initialize(IReadOnlyList<CredentialEntry> credentialEntries, bool canLogin, IExternalScanner externalScanner)
        {
            // Wraps each entry in its own view model; an entered password starts the password
            // handler with a new entry that pairs the original credential with that password,
            // leaving the supplied entry unchanged.
            CredentialEntries = credentialEntries
                .Select(ce => new CredentialEntryViewModel(ce, (string password) => _presenter.OnEnterPassword.Start(new CredentialEntry(ce.Credential, password))))
                .ToList();

            CanLogin = canLogin;

            ExternalScanner = externalScanner;
        }

        void ICredentialsView.UpdateCanLogin(bool canLogin)
        {
            CanLogin = canLogin;
            // Raises the change notification so that bound views re-read CanLogin after the
            // presenter updates it.
            RaisePropertyChanged(nameof(CanLogin));
        }

        public event EventHandler TransitionedToHomeView;
        void ICredentialsView.TransitionToHomeView()
        {
            TransitionedToHomeView?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Turns the load mask on, awaits the presenter's login flow, and then turns the mask off.
        /// </summary>
        public async void Login()
        {
            SetLoadMaskBusyness(true);

            await _presenter.OnLogin.Run();

            SetLoadMaskBusyness(false);
        }
    }
}
