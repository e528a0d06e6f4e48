/*
 * Shows the screen used when the app has no server connection, where the user picks or types a
 * server address or enters a PIN, and passes those actions to UnconnectedViewModel's commands.
 * OnViewModelSet builds the layout and wires the listeners. If an MDM configuration or a built-in
 * server URL resource supplies an address, it then fills the address box and runs
 * TryConnectCommand straight away. OnAttachedToWindow handles a pending workflow link stored on
 * the app class by first prompting the user to connect. ServerDropDownAdapter feeds the view
 * model's address list into the autocomplete box, and its filter always republishes the full list.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using ElbeRix.Flow.Client.Android.Helpers.Permissions;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.MvvmCross;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using Android.Views;
using Android.Content;
using ElbeRix.Flow.Client.Android.Helpers;
using Android.Views.InputMethods;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.Core.ViewModels;
using MainApp = ElbeRix.Flow.Client.MvvmCross.App;

namespace ElbeRix.Flow.Client.Android.Views
{
    [Activity(Label = "@string/app_short_name", Theme = "@android:style/Theme.Holo.Light")]
    [MvxViewFor(typeof(UnconnectedViewModel))]
    public class UnconnectedView : BaseActivity, TextView.IOnEditorActionListener, View.IOnClickListener
    {
        /// <summary>
        /// Receives the outcome of the permission request handled in OnRequestPermissionsResult:
        /// PermissionGranted on a grant, otherwise PermissionRejected with the first permission
        /// name.
        /// </summary>
        public IPermissionCallback PermissionsCallback { get; set; }

        /// <summary>
        /// Typed copy of ViewModel, captured in OnViewModelSet; it stays null until then, which is
        /// why OnEditorAction checks it.
        /// </summary>
        UnconnectedViewModel model;

        EditText pinCodeTextBox;
        AutoCompleteTextView serverAddressTextView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            ActionBar.Hide();

            global::Android.Util.Log.Info("Unconnected view", "Creating unconnected view...");
        }

        /// <summary>
        /// The stored link is cleared only after the awaited prompt finishes, so it remains set
        /// while the prompt is showing.
        /// </summary>
        public override async void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            if (MainApp.StartWorkflowLinkOrNull != null)
            {
                var service = Mvx.Resolve<ILaunchFromExternalLinkService>();
                await service.PromptUserToConnectToAFlowServerAndTryAgain();

                MainApp.StartWorkflowLinkOrNull = null;
            }
        }

        protected override void OnViewModelSet()
        {
            // Cast first because later steps read model.Addresses and run its commands.
            model = (UnconnectedViewModel)ViewModel;

            SetContentView(Resource.Layout.UnconnectedView);

            pinCodeTextBox = FindViewById<EditText>(Resource.Id.editPin);
            pinCodeTextBox.SetHintTextColor(Resources.GetColor(Resource.Color.unconnected_input_text));
            pinCodeTextBox.SetOnEditorActionListener(this);

            // The using blocks dispose only the managed wrappers of the two text views; the views
            // themselves stay in the layout. Each string resource is formatted with the short app
            // name as its only argument, and the welcome line is upper-cased.
            using (var welcomeTextview = FindViewById<TextView>(Resource.Id.tv_unconnected_welcome))
            {
                welcomeTextview.SetText(String.Format(Resources.GetText(Resource.String.strings_unconnected_welcome), Resources.GetText(Resource.String.app_short_name)).ToUpper(), global::Android.Widget.TextView.BufferType.Normal);
            }

            using (var descriptionText = FindViewById<TextView>(Resource.Id.tv_unconnected_description))
            {
                descriptionText.SetText(String.Format(Resources.GetText(Resource.String.strings_unconnected_description), Resources.GetText(Resource.String.app_short_name)), global::Android.Widget.TextView.BufferType.Normal);
            }

            // Keeps the soft keyboard closed when the screen opens; the PIN button handler below
            // opens it explicitly.
            Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);

            serverAddressTextView = FindViewById<AutoCompleteTextView>(Resource.Id.serverAddressTextView);
            serverAddressTextView.SetHintTextColor(Resources.GetColor(Resource.Color.unconnected_input_text));

            // The adapter keeps a reference to the view model's Addresses list rather than a copy,
            // so its Count and rows follow that list.
            var adapter = new ServerDropDownAdapter(this, model.Addresses);
            serverAddressTextView.Adapter = adapter;
            serverAddressTextView.ItemClick += ServerAddressTextViewOnItemClick;
            // Tapping the box opens the suggestion list through OnClick at once, without waiting
            // for typed text.
            serverAddressTextView.SetOnClickListener(this);

            // The PIN area is shown only on demand: the button hides itself, reveals pin_view,
            // focuses its editPin box and requests the keyboard that StateAlwaysHidden kept
            // closed.
            this.DoById<Button>(Resource.Id.btn_unconnected_pin, pinButton =>
            {
                pinButton.Click += (s, e) =>
                {
                    pinButton.Visibility = ViewStates.Gone;

                    var pinView = FindViewById<LinearLayout>(Resource.Id.pin_view);
                    pinView.Visibility = ViewStates.Visible;

                    var pinBox = pinView.FindViewById<EditText>(Resource.Id.editPin);
                    pinBox.RequestFocus();

                    var inputMethodManager = (InputMethodManager)GetSystemService(InputMethodService);
                    inputMethodManager.ShowSoftInput(pinBox, ShowFlags.Implicit);
                };
            });

            this.DoById<Button>(Resource.Id.serverAddressButton, serverAddressButton =>
            {
                serverAddressButton.Click += (s, e) =>
                                             {
                                                 this.DoById<LinearLayout>(Resource.Id.manual_section,
                                                                            manualSection =>
                                                                            {
                                                                                manualSection.Visibility = ViewStates.Visible;
                                                                            }, throwIfNotFound: true);
                                             };
            });

            // load mdm config even for manual connect
            var mdmConfiguration = AndroidAppconfigMDMHelper.ReadConfiguration(BaseContext);
            // The configuration is stored before either auto-connect below can run
            // TryConnectCommand.
            var mdmConfigSvc = Mvx.Resolve<IMdmConfigurationManagerService>();
            mdmConfigSvc.SaveMdmConfiguration(mdmConfiguration);

            // The null-conditional covers ReadConfiguration yielding null; a blank or whitespace
            // FlowServer means no auto-connect.
            if (!string.IsNullOrWhiteSpace(mdmConfiguration?.FlowServer))
            {
                serverAddressTextView.Text = mdmConfiguration.FlowServer;
                model.TryConnectCommand.Execute();
            }

            // Checked after the MDM server, so when both are set the resource URL replaces the MDM
            // address in the box and TryConnectCommand runs a second time. Unlike the item-click
            // path, neither auto-connect checks CanExecute first.
            var appconfigUrl = Resources.GetString(Resource.String.flow_server_url);
            if (!string.IsNullOrWhiteSpace(appconfigUrl))
            {
                serverAddressTextView.Text = appconfigUrl;
                model.TryConnectCommand.Execute();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The null-conditional covers an activity destroyed before OnViewModelSet ran.
            serverAddressTextView?.Dispose();
        }

        /// <summary>
        /// Copies the URL shown in the tapped row (serverList_url, filled by
        /// ServerDropDownAdapter.GetView) into the box, then connects only if the command currently
        /// allows it.
        /// </summary>
        void ServerAddressTextViewOnItemClick(object sender, AdapterView.ItemClickEventArgs itemClickEventArgs)
        {
            itemClickEventArgs.View.DoById<TextView>(Resource.Id.serverList_url, serverUrl =>
            {
                serverAddressTextView.Text = serverUrl.Text;
            }, true);

            if (model.TryConnectCommand.CanExecute())
            {
                model.TryConnectCommand.Execute();
            }
        }

        /// <summary>
        /// Only the Done action submits the PIN; returning true tells Android the action was
        /// consumed, while false lets the default handling run.
        /// </summary>
        public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
        {
            if (actionId == ImeAction.Done)
            {
                if (model != null && model.EnterServerPinCodeCommand.CanExecute())
                {
                    model.EnterServerPinCodeCommand.Execute();
                    return true;
                }
            }

            return false;
        }

        public void OnClick(View v)
        {
            // Registered only on serverAddressTextView, so the cast normally succeeds; any other
            // view is ignored.
            var autocompleteTextView = v as AutoCompleteTextView;
            autocompleteTextView?.ShowDropDown();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults)
        {
            // Only request code 12345 is handled; results for any other code are dropped.
            switch (requestCode)
            {
                case 12345:
                    {
                        // An empty result array, which Android sends when a request is
                        // interrupted, is ignored. PermissionsCallback must be set before
                        // the request is made.
                        if (grantResults.Length == 0)
                        {
                            break;
                        }
                        // Only the first result is checked, so a request for several permissions
                        // is judged by its first one alone.
                        if (grantResults[0] == global::Android.Content.PM.Permission.Granted)
                        {
                            // Permission was granted
                            PermissionsCallback.PermissionGranted();
                        }
                        else
                        {
                            // Permission denied
                            PermissionsCallback.PermissionRejected(permissions[0]);
                        }
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Adapter over the server entries for the address autocomplete; each position doubles as its
    /// item id, and every row shows a server name and URL.
    /// </summary>
    public class ServerDropDownAdapter : BaseAdapter<ServerDropDownViewModel>, IFilterable
    {
        readonly System.Collections.Generic.List<ServerDropDownViewModel> suggestions;

        readonly Activity context;
        ArrayFilter filter;

        public ServerDropDownAdapter(Activity context, System.Collections.Generic.List<ServerDropDownViewModel> suggestions)
        {
            this.context = context;
            this.suggestions = suggestions;
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = suggestions[position];
            // Reuses a recycled row when Android passes one and otherwise inflates ServerListItem;
            // both fields are rewritten each time, so a recycled row shows the right entry.
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.ServerListItem, null);

            view.DoById<TextView>(Resource.Id.serverList_label, serverName =>
            {
                serverName.Text = item.ServerName;
                serverName.TextSize = 16;
            }, true);

            view.DoById<TextView>(Resource.Id.serverList_url, serverUrl => {
                serverUrl.Text = item.Url;
            }, true);
            return view;
        }

        public override int Count
        {
            get { return suggestions.Count; }
        }

        public override ServerDropDownViewModel this[int position]
        {
            get { return suggestions[position]; }
        }

        /// <summary>
        /// Ignores the typed constraint: PerformFiltering returns every original suggestion and
        /// PublishResults only tells the adapter to redraw, so the drop-down always lists the full
        /// set.
        /// </summary>
        class ArrayFilter : Filter
        {
            readonly System.Collections.Generic.List<ServerDropDownViewModel> origninalSuggestions;
            readonly ServerDropDownAdapter serverDropDownAdapter;

            public ArrayFilter(System.Collections.Generic.List<ServerDropDownViewModel> origninalSuggestions, ServerDropDownAdapter serverDropDownAdapter)
            {
                this.origninalSuggestions = origninalSuggestions;
                this.serverDropDownAdapter = serverDropDownAdapter;
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var results = new FilterResults
                {
                    Values = new global::Android.Runtime.JavaList(origninalSuggestions.ToArray()),
                    Count = origninalSuggestions.Count,
                };

                return results;
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                // A zero count, for example from an empty Addresses list, invalidates the adapter
                // instead of refreshing it.
                if (results != null && results.Count > 0)
                {
                    serverDropDownAdapter.NotifyDataSetChanged();
                }
                else
                {
                    serverDropDownAdapter.NotifyDataSetInvalidated();
                }
            }
        }


        public Filter Filter
        {
            get { return filter ?? new ArrayFilter(suggestions, this); }
        }

    }
}
