/*
 * Holds one credential entry and exposes its system name. Each password the view sets is stored
 * and also sent to a callback supplied by the owner.
 */
using ElbeRix.Flow.Client.Presenter.Login;
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class CredentialEntryViewModel
    {
        private CredentialEntry _credentialEntry;
        private Action<string> _updatePassword;

        private string _password;

        public CredentialEntryViewModel(CredentialEntry credentialEntry, Action<string> updatePassword)
        {
            _credentialEntry = credentialEntry;
            _updatePassword = updatePassword;
        }

        public string SystemName => _credentialEntry.Credential.SystemName;

        public string Password
        {
            get => _password;
            set 
            {
                _password = value;
                // Every assignment is forwarded, including null or a repeat of the same value, and
                // the callback runs before the setter returns.
                _updatePassword(value);
            }
        }

    }
}
