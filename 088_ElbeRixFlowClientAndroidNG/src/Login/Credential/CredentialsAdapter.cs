/*
 * Turns each credential entry into one row view, with the entry's system name as a header and a
 * password field filled with its saved password. Edits and keyboard done actions in each field go
 * straight to the supplied listener, and the adapter itself keeps no password state.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Login;

namespace ElbeRix.Flow.Client.Android.NG.Login.Credential
{
    class CredentialsAdapter : ViewGroupAdapter<CredentialEntry>
    {
        private readonly IPasswordChangeListener _listener;

        public CredentialsAdapter(IReadOnlyCollection<CredentialEntry> entries, IPasswordChangeListener listener, LayoutInflater inflater)
            : base(entries, inflater)
        {
            _listener = listener;
        }

        public override void Bind(View view, CredentialEntry item, int index)
        {
            using (var header = view.FindViewById<TextView>(Resource.Id.credSectionHeader))
            using (var tableLayout = view.FindViewById<Google.Android.Material.TextField.TextInputLayout>(Resource.Id.credPasswordLayout))
            using (var pwField = view.FindViewById<Google.Android.Material.TextField.TextInputEditText>(Resource.Id.credPasswordField))
            {
                header.Text = item.Credential.SystemName;
                tableLayout.Hint = "Password";
                // View tags must be Java objects, so the row index is stored as a Java string, for
                // example "2" for the third row.
                pwField.Tag = new Java.Lang.String(index.ToString());
                pwField.Text = item.Password;
                // The lambda captures this row's item, so each edit reports that entry's
                // credential together with the field's whole current text.
                pwField.TextChanged += (s, e) => _listener.OnPasswordChanged(item.Credential, e.Text.ToString());
                pwField.SetOnEditorActionListener(new EditActionListener(actionId =>
                {
                    // Unspecified is accepted as well as Done, so keyboards that report no
                    // explicit action still trigger the done handler.
                    if (actionId == global::Android.Views.InputMethods.ImeAction.Done || actionId == global::Android.Views.InputMethods.ImeAction.Unspecified)
                    {
                        _listener.OnPasswordDoneAction();
                    }
                }));
            }
        }

        public override int GetResourceId(CredentialEntry item, int index)
        {
            return Resource.Layout.credentials_item;
        }
    }
}
