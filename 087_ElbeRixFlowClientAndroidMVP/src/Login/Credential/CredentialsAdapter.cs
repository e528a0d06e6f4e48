/*
 * Fills one row view per credential entry for a list built by the ViewGroupAdapter base, showing
 * the system name and an editable password field. Every password edit and every Done or enter key
 * press goes to the injected listener, so the caller collects the passwords without reading the
 * views back.
 */
using System;
using System.Collections.Generic;
using Android.Text;
using Android.Views;
using Android.Widget;
using Google.Android.Material.TextField;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Login.Credential
{
    internal class CredentialsAdapter : ViewGroupAdapter<CredentialEntry>
    {
        private readonly IPasswordChangeListener _listener;

        public CredentialsAdapter(IReadOnlyCollection<CredentialEntry> entries, IPasswordChangeListener listener,  LayoutInflater inflater) : base(entries, inflater)
        {
            _listener = listener;
        }

        public override void Bind(View view, CredentialEntry item, int index)
        {
            // The using blocks release only the managed wrappers around the looked-up views; the
            // views themselves stay in the row layout.
            using (var systemNameText = view.FindViewById<TextView>(Resource.Id.systemNameText))
            {
                systemNameText.Text = item.Credential.SystemName;

                using (var systemNameLayout = view.FindViewById<TextInputLayout>(Resource.Id.systemNameLayout))
                {
                    systemNameLayout.Hint = "Password";
                    
                    using (var systemPasswordInput = view.FindViewById<TextInputEditText>(Resource.Id.systemPasswordInput))
                    {
                        // The input is tagged with its row index as a Java string, e.g. "2" for
                        // the third entry.
                        systemPasswordInput.Tag = new Java.Lang.String(index.ToString());
                        systemPasswordInput.Text = item.Password;
                        // Each edit sends the full current text, not just the change, together
                        // with this entry's credential.
                        systemPasswordInput.TextChanged += (s, e) => _listener.OnPasswordChanged(item.Credential, e.Text.ToString());
                        systemPasswordInput.SetOnEditorActionListener(new EditActionListener(actionId =>
                        {
                            // ImeNull covers a hardware enter key, which reports no IME action, so
                            // both it and Done end password entry.
                            if (actionId == global::Android.Views.InputMethods.ImeAction.Done || actionId == global::Android.Views.InputMethods.ImeAction.ImeNull)
                                _listener.OnPasswordDoneAction();
                        }));
                    }
                }
            }
        }

        /// <summary>
        /// Every entry uses the same row layout, whatever the item or index.
        /// </summary>
        public override int GetResourceId(CredentialEntry item, int index)
        {
            return Resource.Layout.Item_Unconnected_Credential;
        }
    }
}
