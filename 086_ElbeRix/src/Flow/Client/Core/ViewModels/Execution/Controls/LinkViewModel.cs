/*
 * Backs a tappable Link step control that dials a phone number, opens an email draft or shows a
 * web page. The constructor copies the model's texts, URI and type and resolves the platform tasks
 * through the Mvx container. The lazily built Command then chooses a task by Type. Every property
 * change re-raises the command's can-execute state, so the command follows IsEnabled.
 */
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Email;
using Cirrious.MvvmCross.Plugins.PhoneCall;
using Cirrious.MvvmCross.Plugins.WebBrowser;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using ElbeRix.Flow.Client.Core.ViewModels.Helpers;
using ElbeRix.Flow.Common.Step.Controls;
using System;
using System.ComponentModel;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    public class LinkViewModel : ControlViewModelBase
    {
        private readonly IErrorService errorService;
        private readonly IMvxPhoneCallTask phoneCallTask;
        private readonly IMvxComposeEmailTask composeEmailTask;
        private readonly IMvxWebBrowserTask webBrowserTask;

        public LinkViewModel (Link model)
        {
            this.errorService = Mvx.Resolve<IErrorService>();
            // The phone and browser tasks are optional and stay null when not registered; the
            // error service and the email task are resolved unconditionally.
            this.phoneCallTask = Mvx.CanResolve<IMvxPhoneCallTask>() ? Mvx.Resolve<IMvxPhoneCallTask>() : null;            
            this.composeEmailTask = Mvx.Resolve<IMvxComposeEmailTask>();
            this.webBrowserTask = Mvx.CanResolve<IMvxWebBrowserTask>() ? Mvx.Resolve<IMvxWebBrowserTask>() : null;
            // A '|' in model text marks a line break, e.g. "Call us|24/7" shows on two lines.
            this.LargeText = model.LargeText.Replace ("|", Environment.NewLine);
            this.SmallText = model.SmallText.Replace ("|", Environment.NewLine);
            this.Uri = model.Uri;
            this.Type = model.Type;

            this.PropertyChanged += this.LinkViewModel_PropertyChanged;
        }

		public override bool IsInputControl { get { return false; } }

        public string LargeText { get; private set; }
        public string SmallText { get; private set; }       
        public string Uri { get; private set; }
        public string Type { get; private set; }

        private IMvxCommand command;
        public IMvxCommand Command
        {
            get
            {
                // Created on first read and then reused. The whole action runs inside
                // ReportOnError, including new Uri, which throws on a malformed or relative
                // string.
                return this.command ?? (this.command = new AsyncCommand (() => this.errorService.ReportOnError(null, () =>
                    {
                        Uri destinationUri = new Uri(this.Uri);

                        // A phonenumber link with no phone task, or an http link with no browser
                        // task, falls through to the final branch and throws, the same as an
                        // unknown type.
                        if (this.Type == "phonenumber" && this.phoneCallTask != null)
                        {
                            // The "tel:" prefix is removed and the remaining text is passed as
                            // both arguments.
                            this.phoneCallTask.MakePhoneCall (destinationUri.ToString().Replace("tel:", string.Empty), destinationUri.ToString().Replace("tel:", string.Empty));
                        }
                        else if (this.Type == "email")
                        {
                            this.composeEmailTask.ComposeEmail (destinationUri.ToString ().Replace ("mailto:", string.Empty), string.Empty, string.Empty, string.Empty, null, null, null);
                        }
                        else if (this.Type == "http" && this.webBrowserTask != null)
                        {
                            // Uses the raw Uri string rather than the parsed destinationUri.
                            this.webBrowserTask.ShowWebPage (this.Uri);
                        }
                        else
                        {
                            throw new NotSupportedException (string.Format ("Unknown Link-Type attribute value: [{0}]", this.Type));
                        }
                    }), () => this.IsEnabled));
            }
        }

        private void LinkViewModel_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            // Raised for any property, not only IsEnabled, so the command's enabled state is never
            // stale.
            this.Command.RaiseCanExecuteChanged ();
        }
    }
}
