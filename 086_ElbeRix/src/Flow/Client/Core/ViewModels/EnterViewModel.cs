/*
 * Drives an Android entry screen: it gets a server address from start parameters,
 * device-management (MDM) configuration or a dialog, then loads that server's environments and
 * logos and lets the user choose a user name, environment and language. Setting ServerAddress
 * clears the language, environment and environment list. Assigning Environments then selects an
 * environment, and that selection in turn selects a language. Each step raises change
 * notifications and re-checks whether EnterCommand can run. EnterCommand asks the service for
 * credentials, then either hands off to LoginViewModel or authenticates at once and opens
 * HomeViewModel. Screen state is saved to and restored from a bundle of strings, with lists and
 * objects stored as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Core.PresentationHints;
using ElbeRix.Flow.Client.Core.Services.Interfaces;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels.Helpers;
using ElbeRix.Flow.Common;
using Newtonsoft.Json;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Droid.Views;

namespace ElbeRix.Flow.Client.Core.ViewModels
{
    public class EnterViewModel                     : MvxViewModel
    {
        private readonly IFlowClientService                 flowClientService;
        private readonly IErrorService                      errorService;
        private readonly IProgressService                   progressService;

        /// <summary>
        /// Within this class this flag only becomes true, either in InitFromBundle or when it is
        /// parsed back from a saved bundle.
        /// </summary>
        private Boolean                                     hasMDMConfiguration;
        private String                                      userName;
        private List <EnvironmentInfo>                      environments;
        private EnvironmentInfo                             selectedEnvironment;
        private String                                      selectedLanguage;

        /// <summary>
        /// Both commands are created lazily on first access by their property getters and then
        /// reused.
        /// </summary>
        private IMvxCommand                                 changeServerAddressCommand;
        private IMvxCommand                                 enterCommand;

        public EnterViewModel (IFlowClientService flowClientService, IErrorService errorService, IProgressService progressService)
        {
            // Paramters checking
            if (flowClientService == null) throw new ArgumentException ("flowClientService");
            if (errorService      == null) throw new ArgumentException ("errorService");
            if (progressService   == null) throw new ArgumentException ("progressService");

            // Assign
            this.flowClientService = flowClientService;
            this.errorService      = errorService;
            this.progressService   = progressService;
        }
        public Boolean HasMDMConfiguration
        {
            get { return this.hasMDMConfiguration; }
            set
            {
                this.hasMDMConfiguration = value;

                this.RaisePropertyChanged (() => this.HasMDMConfiguration);
            }
        }

        /// <summary>
        /// The address lives in flowClientService, not in this class. The setter clears the
        /// language first, then the environment, then the list. Clearing SelectedEnvironment to
        /// null skips its language step, and a null list skips auto-selection, so no choice made
        /// against the old server survives. This happens even when the new value equals the old
        /// one.
        /// </summary>
        public String ServerAddress
        {
            get { return this.flowClientService.ServerAddress; }
            set
            {
                this.SelectedLanguage    = null;
                this.SelectedEnvironment = null;
                this.Environments        = null;

                this.flowClientService.ServerAddress = value;

                this.RaisePropertyChanged (() => this.ServerAddress);
            }
        }

        public String UserName
        {
            get { return this.userName; }
            set
            {
                this.userName = value;

                this.RaisePropertyChanged (() => this.UserName);
                // UserName is part of EnterCommand's can-execute check. Reading EnterCommand here
                // also creates the command if it does not exist yet.
                this.EnterCommand.RaiseCanExecuteChanged ();
            }
        }

        public List <EnvironmentInfo> Environments
        {
            get { return this.environments; }
            set
            {
                this.environments = value;

                this.RaisePropertyChanged (() => this.Environments);
                // The help values below are computed from the list, so they are re-announced
                // whenever the list changes.
                this.RaisePropertyChanged (() => this.HelpLink);
                this.RaisePropertyChanged (() => this.HelpLinkDescription);

                // Select envirinment if not already selected any
                if (this.environments != null)
                {
                    // The current choice is kept if the new list has an environment with the same
                    // Guid; note that the old object stays selected, not its match from the new
                    // list. For example, with A selected, a new list [B, A] keeps A, [B, C]
                    // selects B, and an empty list selects null.
                    if (this.SelectedEnvironment == null || this.environments.All (x => x.Guid != this.SelectedEnvironment.Guid))
                    {
                        this.SelectedEnvironment = this.environments.FirstOrDefault ();
                    }
                }
            }
        }

        public EnvironmentInfo SelectedEnvironment
        {
            get { return this.selectedEnvironment; }
            set
            {
                this.selectedEnvironment = value;

                this.RaisePropertyChanged (() => this.SelectedEnvironment);
                this.EnterCommand.RaiseCanExecuteChanged ();

                // Select language if not already selected one
                if (this.selectedEnvironment != null)
                {
                    // The same rule applies to languages: the current code is kept if the new
                    // environment still offers it; otherwise its first code is chosen, or null if
                    // it has none.
                    if (this.SelectedLanguage == null || this.selectedEnvironment.LanguageCodes.All (x => x != this.SelectedLanguage))
                    {
                        this.SelectedLanguage = this.selectedEnvironment.LanguageCodes.FirstOrDefault ();
                    }
                }
            }
        }

        public String SelectedLanguage
        {
            get { return this.selectedLanguage; }
            set
            {
                this.selectedLanguage = value;

                this.RaisePropertyChanged (() => this.SelectedLanguage);
                this.EnterCommand.RaiseCanExecuteChanged ();
            }
        }

        public byte [] LogotypePngData      { get; private set; }
        public byte [] LogotypeLargePngData { get; private set; }

        public String HelpLink
        {
            // Taken from the first environment in the list, whatever is selected. The result is
            // null when the list is null or empty.
            get { return this.Environments?.Count > 0 ? this.Environments [0].HelpLink : null; }
        }

        public String HelpLinkDescription
        {
            get { return this.Environments?.Count > 0 ? this.Environments [0].HelpLinkDescription : null; }
        }

        public IMvxCommand ChangeServerAddressCommand
        {
            get
            {
                return this.changeServerAddressCommand ??
                    (this.changeServerAddressCommand = new AsyncCommand (async () =>
                    {
                        // Assigning the address clears all selections before the reload fills them
                        // in again.
                        this.ServerAddress = await this.DoChangeServerAddress ();

                        await this.LoadEnvironments ();
                    }));
            }
        }

        public IMvxCommand EnterCommand
        {
            get
            {
                // The command can run only with a non-empty user name, a non-empty language and a
                // selected environment (the predicate at the end). The whole flow runs inside
                // ReportOnError.
                return this.enterCommand ??
                    (this.enterCommand = new AsyncCommand (() => this.errorService.ReportOnError (this, async () =>
                    {
                        // The task is started once and wrapped by the progress service. The inner
                        // ReportOnError returns the exception, or null on success. On failure the
                        // error has already been reported, so the method just returns. The later
                        // await reads the finished task's result.
                        var credentialsTask = this.progressService.WaitFor (this.flowClientService.GetCredentials (this.UserName, this.SelectedEnvironment.Name), "Checking Credentials...", 300, true);

                        var exception       = await this.errorService.ReportOnError (this, () => credentialsTask);
                        if (exception != null) return;

                        var credentials     = (await credentialsTask).ToList ();

                        // A non-empty credential list goes to LoginViewModel, serialized to a JSON
                        // string because navigation parameters are passed as simple values. An
                        // empty list leads straight to authentication, and that empty list is
                        // passed along.
                        if (credentials.Any ())
                        {
                            this.ShowViewModel <LoginViewModel> (new
                            {
                                userName        = this.UserName,
                                environment     = this.SelectedEnvironment.Name,
                                language        = this.SelectedLanguage,
                                credentials     = JsonConvert.SerializeObject (credentials)
                            });
                        }
                        else
                        {
                            var sessionTask = this.progressService.WaitFor (
                                this.flowClientService.Authenticate (this.UserName, this.SelectedEnvironment.Name, this.SelectedLanguage, credentials),
                                "Authenticating...", 300, true);

                            var exception2  = await this.errorService.ReportOnError (this, () => sessionTask);
                            if (exception2 != null) return;

                            var session     = await sessionTask;

                            // History is cleared before HomeViewModel is shown, and this view
                            // model is then closed, so going back does not return to this screen.
                            // TypeNameHandling.Auto writes type names into the JSON wherever the
                            // runtime type differs from the declared one, so HomeViewModel can
                            // rebuild derived session types.
                            this.ChangePresentation (new ClearHistoryPresentationHint ());
                            this.ShowViewModel <HomeViewModel> (new { session = JsonConvert.SerializeObject (session, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto })});
                            this.Close (this);
                        }
                    }), () => !String.IsNullOrEmpty (this.UserName) && !String.IsNullOrEmpty (this.SelectedLanguage) && this.SelectedEnvironment != null));
            }
        }

        protected override async void SaveStateToBundle (Cirrious.MvvmCross.ViewModels.IMvxBundle bundle)
        {
            // Each value is stored as a string: the environment list as JSON, the selection as its
            // Guid text, and the flag as "True" or "False".
            bundle.Data ["userName"]            = this.UserName;
            bundle.Data ["environments"]        = JsonConvert.SerializeObject (this.Environments);
            bundle.Data ["selectedEnvironment"] = this.SelectedEnvironment != null ? this.SelectedEnvironment.Guid.ToString () : null;
            bundle.Data ["selectedLanguage"]    = this.SelectedLanguage;
			bundle.Data ["hasMDMConfiguration"]	= this.HasMDMConfiguration.ToString();
        }

        protected override async void ReloadFromBundle (Cirrious.MvvmCross.ViewModels.IMvxBundle state)
        {
            // The restore order matters. Setting Environments auto-selects the first entry. The
            // saved Guid then picks the matching environment, or falls back to the first. Finally
            // the saved language overwrites whatever language was chosen automatically.
            UserName                = state.Data ["userName"];
            // A null list is saved as the JSON text "null", which deserializes to null, so it is
            // replaced with an empty list and SelectedEnvironment becomes null.
            Environments            = JsonConvert.DeserializeObject <List <EnvironmentInfo>> (state.Data ["environments"]) ?? new List <EnvironmentInfo> ();
            SelectedEnvironment     = Environments.FirstOrDefault (x => x.Guid.ToString () == state.Data ["selectedEnvironment"]) ?? Environments.FirstOrDefault ();
            SelectedLanguage        = state.Data ["selectedLanguage"];
			HasMDMConfiguration		= Boolean.Parse (state.Data ["hasMDMConfiguration"]);
        }

		protected override async void InitFromBundle (Cirrious.MvvmCross.ViewModels.IMvxBundle parameters)
		{
			// Determine MDM parameters if MDM is configured.
			Dictionary<String, String> mdmParameters = null;
			// When this key is present, the MDM configuration is not read again, so mdmParameters
			// stays null and only the start parameters below can supply values.
			if (parameters.Data.ContainsKey("HasMDMConfiguration"))
			{
				// HasMDMConfiguration is already set (getting back from Back Stack)
				this.HasMDMConfiguration = true;
			}
			else
			{
				// Parse MDM configuration
				if (await flowClientService.HasMDMConfiguration())
				{
					// HasMDMConfiguration
					this.HasMDMConfiguration = true;

					// Read MDM Parameters; Parameters from URL (Commandline) take precedence below
					mdmParameters = await flowClientService.ReadMDMConfiguration();
				}
			}

			// A non-empty FlowServer start parameter wins over the MDM value. If neither is set,
			// the address is left alone, and LoadEnvironments then prompts for one.
			if (parameters.Data.ContainsKey ("FlowServer") && !String.IsNullOrEmpty (parameters.Data ["FlowServer"]))
			{
				this.ServerAddress = parameters.Data ["FlowServer"];
			}
			else if (mdmParameters != null && mdmParameters.ContainsKey ("FlowServer") && !String.IsNullOrEmpty (mdmParameters ["FlowServer"]))
			{
				this.ServerAddress = mdmParameters ["FlowServer"];
			}

			// Environments must be loaded before the lookups below, which search Environments by
			// name.
			await this.LoadEnvironments ();

			// If the parameters contain FlowUser, the MDM user, environment and language are all
			// ignored, even where the parameters omit them. The MDM branch is used only when
			// FlowUser is absent from the parameters.
			if (parameters.Data.ContainsKey ("FlowUser"))
			{
				this.UserName = parameters.Data ["FlowUser"];

				if (parameters.Data.ContainsKey ("FlowEnvironment"))
				{
					// Matching is by Name. An unknown name leaves the automatic selection made
					// while loading.
					var environment = Environments.FirstOrDefault (env => env.Name == parameters.Data ["FlowEnvironment"]);

					if (environment != null)
					{
						this.SelectedEnvironment = environment;
					}
				}

				if (parameters.Data.ContainsKey ("FlowLanguage") && SelectedEnvironment != null)
				{
					// A language is accepted only if the selected environment offers it; otherwise
					// the automatic choice stays.
					var language = SelectedEnvironment.LanguageCodes.FirstOrDefault (lang => lang == parameters.Data ["FlowLanguage"]);

					if (language != null)
					{
						this.SelectedLanguage = language;
					}
				}
			}
			else if (mdmParameters != null && mdmParameters.ContainsKey ("FlowUser"))
			{
				this.UserName = mdmParameters ["FlowUser"];

				if (mdmParameters.ContainsKey ("FlowEnvironment"))
				{
					var environment = Environments.FirstOrDefault (env => env.Name == mdmParameters ["FlowEnvironment"]);

					if (environment != null)
					{
						this.SelectedEnvironment = environment;
					}
				}

				if (mdmParameters.ContainsKey ("FlowLanguage") && SelectedEnvironment != null)
				{
					var language = SelectedEnvironment.LanguageCodes.FirstOrDefault (lang => lang == mdmParameters ["FlowLanguage"]);

					if (language != null)
					{
						this.SelectedLanguage = language;
					}
				}
			}
		}

        /// <summary>
        /// If an address is set, one connection attempt is made first, and its failure is only
        /// logged. The loop then returns only after the environment list has been loaded.
        /// </summary>
        public async Task LoadEnvironments ()
        {
            // With no address, this first attempt is skipped and the loop below prompts for one at
            // once.
            if (!string.IsNullOrEmpty(this.flowClientService.ServerAddress))
            {
                try
                {
                    Console.WriteLine("MOBILEIRON Try first connection");
                    await this.progressService.WaitFor(this.flowClientService.TryConnection(), "Connecting...", 250, true);
                }
                catch
                {
                    Console.WriteLine("MOBILEIRON Try first connection error!");
                }
            }

            var connectError = false;

            while (true)
            {
                // Keine Server Adresse ausgewählt oder zugriff auf den Server hat fehlergeschlagen,
                // dann wird der Benutzer aufgefordert eine neue Server Adresse zu geben.
                if (string.IsNullOrEmpty(this.flowClientService.ServerAddress) || connectError)
                {
                    // Each prompt reloads through a nested LoadEnvironments call. When that call
                    // returns, this loop carries on to its own connection attempt below.
                    this.ServerAddress = await this.DoChangeServerAddress();
                    await this.LoadEnvironments();
                }

                // Try to connect Server
                try
                {
                    await this.progressService.WaitFor(this.flowClientService.TryConnection(), "Connecting...", 250, true);

                    Console.WriteLine("LOAD ENVIRONMENTS");
                    // Assigning the list starts the selection chain that picks an environment and
                    // then a language.
                    this.Environments = (await this.progressService.WaitFor(this.flowClientService.GetEnvironmentInfos(), "Downloading Environments...", 750, true)).ToList();

                    // Try to load logos
                    try
                    {
                        Console.WriteLine("START GET LOGOS");
                        this.LogotypePngData = await this.flowClientService.GetLogotypePng("logo.png");
                        this.RaisePropertyChanged(() => this.LogotypePngData);
                        this.LogotypeLargePngData = await this.flowClientService.GetLogotypePng("logo_large.png");
                        this.RaisePropertyChanged(() => this.LogotypeLargePngData);
                        Console.WriteLine("END GET LOGOS");
                    }
                    catch
                    {
                        Console.WriteLine("LOGO ERROR");
                        // ignored
                    }
                    
                    return;
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"[LOAD ENV ERROR] Type: {ex.GetType()}, Desc: {ex.Message}-{(ex.InnerException != null ? ex.InnerException.Message : "")}");
                    // Setting this flag makes the next pass prompt for a new address instead of
                    // retrying the same one.
                    connectError = true;
                }
            }
        }

        private async Task<String> DoChangeServerAddress()
        {
            // The dialog is built against the activity currently on top, resolved through the
            // MvvmCross container.
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity as MvxActivity;

            var layoutParams = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.SetMargins(4, 4, 4, 4);

            var layout = new LinearLayout(activity);
            layout.Orientation = Orientation.Vertical;

            var editText = new EditText(activity);
            editText.Text = this.ServerAddress;
            // The field starts with the current address and uses URI text input.
            editText.SetRawInputType(InputTypes.TextVariationUri);

            layout.AddView(editText, layoutParams);

            // The TaskCompletionSource turns the dialog's events into an awaitable result. Both OK
            // and dismissal use TrySetResult, so whichever completes the task first decides the
            // value and the other call does nothing. Dismissing without OK returns the current
            // address.
            var tcs = new TaskCompletionSource<String>();

            var dialog = new Dialog(activity);
            dialog.DismissEvent += (sender, args) =>
            {
                tcs.TrySetResult(this.ServerAddress);
            };

            var okButton = new Button(activity);
            okButton.Text = "OK";
            okButton.Click += (s, e) =>
            {
                dialog.Dismiss();

                tcs.TrySetResult(editText.Text);
            };

            layout.AddView(okButton, layoutParams);

            dialog.SetContentView(layout);
            dialog.SetTitle("Server Address");
            // The window attributes are copied, widened to match the parent and then written back,
            // so the dialog fills the screen width.
            var windowParams = dialog.Window.Attributes;
            windowParams.Width = ViewGroup.LayoutParams.MatchParent;
            dialog.Window.Attributes = windowParams;
            dialog.Show();

            return await tcs.Task;
        }      
    }
}
