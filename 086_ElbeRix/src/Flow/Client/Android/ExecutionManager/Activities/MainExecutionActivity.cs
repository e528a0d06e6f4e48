/*
 * Runs a workflow execution on Android and stacks execution and subtask screens in
 * main_content_frame through the helper FragmentManager. CurrentMainExecution follows the wrapper
 * view model's last execution as fragments are added and removed. OnAttachFragment gives each
 * fragment its view model, including fragments Android restores after recreation. In landscape a
 * contextual pane of pinned steps sits left of the execution pane, and its width is set directly
 * on attach and animated when the pinned size changes. External scanners, the ping timer and the
 * animation manager are attached in OnResume and released in OnPause. Activity results, permission
 * results and menu or back actions are routed back into the view models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content.Res;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.CrossCore.WeakSubscription;
using Cirrious.MvvmCross.Plugins.Messenger;
using ElbeRix.Flow.Client.Android.ExecutionManager.Fragments;
using ElbeRix.Flow.Client.Android.ExecutionManager.Helpers;
using ElbeRix.Flow.Client.Android.Fragmentation.Tablet.Animation;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Client.Android.Helpers.Permissions;
using ElbeRix.Flow.Client.Android.Services;
using ElbeRix.Flow.Client.Android.Services.FileReference;
using ElbeRix.Flow.Client.Android.Views.Execution.Controls;
using ElbeRix.Flow.Client.Android.Views.Execution.Controls.Subtasks;
using ElbeRix.Flow.Client.Android.Views.Helpers;
using ElbeRix.Flow.Client.MvvmCross;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using ElbeRix.Flow.Client.Core.ViewModels;
using ElbeRix.Flow.Client.Core.ViewModels.Execution;
using ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls;
using ElbeRix.Flow.Client.Persistence;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Strings;
using Java.IO;
using Java.Lang;
using System.Collections.Specialized;
using Cirrious.MvvmCross.Droid.FullFragging.Fragments;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using FragmentManager = ElbeRix.Flow.Client.Android.ExecutionManager.Helpers.FragmentManager;
using Object = Java.Lang.Object;
using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.Android.ExecutionManager.Activities
{
    [Activity(Theme = "@style/ExecutionTheme")]
    [MvxViewFor(typeof(MainExecutionWrapperViewModel))]
    public class MainExecutionActivity : ExecutionFragmentActivity
    {
        /// <summary>
        /// Backing field for the execution on top of the stack. RemoveFromBackstack writes it
        /// directly, so that path does not call RaiseAllPropertiesChanged the way the property
        /// setter does.
        /// </summary>
        private ExecutionViewModel currentMainExecution;
        private readonly IPingService pingService;
        private readonly HistoryViewHelper historyViewHelper;
        private readonly FragmentManager fragmentManager;
        private ContextualFragment contextualFragment;
        private IMvxMessenger messenger;
        private IMvxAndroidCurrentTopActivity topActivityResolver;
        /// <summary>
        /// Holds the weak subscriptions made in OnViewModelSet. OnDestroy clears them.
        /// </summary>
        private readonly WeakSubscriptionCollection subscriptions = new WeakSubscriptionCollection();
        /// <summary>
        /// True while the history overlay is open. While it is true, the abort menu item does
        /// nothing.
        /// </summary>
        private bool historyShowing;
        /// <summary>
        /// Only results that carry this request code and Result.Ok reach FileUpploadCallback in
        /// OnActivityResult.
        /// </summary>
        private const int RequestCode = 10001;
        private IMenuItem abortWorkflowMenuItem;
        private IMenuItem historyMenuItem;
        private IMenuItem pauseMenuItem;
        /// <summary>
        /// Bundle key that carries FileUpploadCallback.TempFileName across activity recreation.
        /// OnSaveInstanceState writes it and OnCreate reads it back.
        /// </summary>
        private readonly string TEMP_IMAGE_FILE_KEY = "tempFile";
        /// <summary>
        /// Read again from the application state on every access. The cast throws if the state is
        /// not a FlowClientState of RuntimeSession.
        /// </summary>
        private Translations Translations => ((FlowClientState<RuntimeSession>)MvvmCross.App.Instance.State).Session.Translations;
        /// <summary>
        /// Last layout applied to the two panes. AnimateFrom reads it as the starting layout and
        /// overwrites it. Minimized is stored as Hidden.
        /// </summary>
        private SelectedView selectedView;
        private BarcodeService barcodeService;

        /// <summary>
        /// Pixel size of the default display, filled by MeasureScreen in OnAttachedToWindow. Until
        /// then it stays 0, so every derived width is 0.
        /// </summary>
        private int screenWidth;
        private int screenHeigth;

        /// <summary>
        /// Widths are derived from screenWidth alone. For a 1200 px screen: fullScreen 1200,
        /// halfScreen 600, oneThirdScreen 400, twoThirds 800.
        /// </summary>
        private float fullScreen => screenWidth;
        private float halfScreen => fullScreen / 2;
        private float oneThirdScreen => fullScreen / 3;
        private float twoThirds => oneThirdScreen * 2;
        /// <summary>
        /// A 40 dp strip converted to pixels for the current density, for example 80 px at a
        /// density of 2.
        /// </summary>
        private float minimizedPinnedWidth => ViewEx.DpToPx(this, 40f);
        public bool IsLandscape => Resources.Configuration.Orientation == Orientation.Landscape;
        public IFileUpploadCallback FileUpploadCallback { get; set; }
        public IPermissionCallback PermissionsCallback { get; set; }
        public new MainExecutionWrapperViewModel ViewModel
        {
            get { return (MainExecutionWrapperViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        /// <summary>
        /// Created in OnResume with ExpandPin as its callback and destroyed in OnPause. AnimateFrom
        /// relies on OnResume having run first.
        /// </summary>
        AnimationManager animationManager;

        /// <summary>
        /// Resolves services and builds helpers before OnCreate. The helper FragmentManager keeps a
        /// reference to this activity.
        /// </summary>
        public MainExecutionActivity()
        {
            pingService = Mvx.Resolve<IPingService>();
            historyViewHelper = new HistoryViewHelper(this);
            fragmentManager = new FragmentManager(this);
            messenger = Mvx.Resolve<IMvxMessenger>();
            topActivityResolver = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
        }

        /// <summary>
        /// The setter raises change notifications for every property of the new execution, so views
        /// bound to it refresh at once.
        /// </summary>
        public ExecutionViewModel CurrentMainExecution
        {
            get { return currentMainExecution; }
            set
            {
                currentMainExecution = value;
                CurrentMainExecution.RaiseAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Top fragment of the helper stack. It can be a SubTaskListFragment rather than an
        /// ExecutionFragment.
        /// </summary>
        private MvxFragment CurrentExecutionFragment => fragmentManager.CurrentFragment;
        public Guid Identifier { get; private set; }

        /// <summary>
        /// Runs after OnCreate, once the window exists, so the screen is measured here.
        /// contextualFragment must already be attached through OnAttachFragment, or this throws. In
        /// landscape the stored pinned size is applied without animation.
        /// </summary>
        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            MeasureScreen();
            contextualFragment.ResetPinnedSteps();
            if (IsLandscape)
            {
                SetPinnedSize(ViewModel.ContextualViewModel.CurrentPinnedSize);
            }
        }

        /// <summary>
        /// Flips historyShowing to match the overlay opened or closed through historyViewHelper.
        /// </summary>
        public void ToggleHistory()
        {
            if (historyShowing)
            {
                HideHistory();
                historyShowing = false;
            }
            else
            {
                ShowHistory();
                historyShowing = true;
            }
        }

        private void ShowHistory()
        {
            // The overlay shows the steps of the current execution only, not those of parent
            // executions.
            historyViewHelper.ShowHistory(CurrentMainExecution.Steps);
        }

        private void HideHistory()
        {
            if (historyShowing)
            {
                historyViewHelper.HideHistory();
                historyShowing = false;
            }
        }

        /// <summary>
        /// Event-handler form used for the view model's OnHistoryHidden event. It keeps the flag in
        /// sync when the view model closes the history.
        /// </summary>
        private void HideHistory(object sender, EventArgs e)
        {
            if (historyShowing)
            {
                historyViewHelper.HideHistory();
                historyShowing = false;
            }
        }

        /// <summary>
        /// Pushes a new execution fragment for the sub-workflow and makes it the current execution.
        /// </summary>
        internal void StartSubWorkFlow(ExecutionViewModel executionViewModel)
        {
            AddExecutionFragment(executionViewModel);
        }

        /// <summary>
        /// Called for every fragment Android attaches, whether new or restored. Each one is then
        /// registered with the helper FragmentManager, and the cast means every attached fragment
        /// must be an MvxFragment.
        /// </summary>
        public override void OnAttachFragment(global::Android.App.Fragment fragment)
        {
            base.OnAttachFragment(fragment);

            if (fragment is ContextualFragment)
            {
                var ctiFrag = (ContextualFragment)fragment;
                ctiFrag.ViewModel = ViewModel.ContextualViewModel;
                contextualFragment = ctiFrag;
                // Gives the contextual fragment back-references to this activity and the wrapper
                // view model, which it uses later.
                contextualFragment.mainActivity = this;
                contextualFragment.mainExecutionWrapperViewModel = this.ViewModel;
            }
            else if (fragment is SubTaskListFragment && ViewModel != null)
            {
                ((SubTaskListFragment)fragment).ShouldHaveMargin = ShouldAddSubTaskViewPadding();
                // Each subtask view model is pushed onto ViewModelStack here. RemoveFromBackstack
                // pops it when a non-execution fragment is removed.
                ViewModel.ViewModelStack.Push(((SubTaskListFragment)fragment).ViewModel as MvxViewModel);
            }

            // Separate if, not else-if: an ExecutionFragment always receives the current
            // execution, with the orientation set first.
            if (fragment is ExecutionFragment && ViewModel != null)
            {
                var executionFragment = (ExecutionFragment)fragment;
                CurrentMainExecution.IsLandScape = IsLandscape;
                executionFragment.ViewModel = CurrentMainExecution;
            }

            fragmentManager.AddFragment((MvxFragment)fragment);
        }

        protected override void OnCreate(Bundle bundle)
        {
            // A builder with no detections enabled produces a VM policy that checks nothing. It
            // replaces whatever VM policy was in effect for the process.
            var builder = new StrictMode.VmPolicy.Builder();

            StrictMode.SetVmPolicy(builder.Build());
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Main_Layout);

            // A null bundle means a first launch, so the root execution fragment is added. On
            // recreation Android restores the fragments itself and OnAttachFragment re-registers
            // them.
            if (bundle == null)
            {
                var executionFragment = new ExecutionFragment();
                fragmentManager.AddFragment(Resource.Id.main_content_frame, ViewModel,
                    executionFragment);
            }

            // Relies on OnViewModelSet having already set CurrentMainExecution.
            CurrentMainExecution.IsLandScape = IsLandscape;
            FlowApplication.CurrentExecutionWidth = 0;
            ActionBar.SetDisplayShowHomeEnabled(false);
            ActionBar.SetDisplayUseLogoEnabled(false);
            ActionBar.SetHomeButtonEnabled(false);
            ActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Color.primaryblue));
            ActionBar.Title = ViewModel.LastExecutionOrNull().Title;
            ActionBar.SetHomeAsUpIndicator(Resource.Drawable.back);
            Window.SetSoftInputMode(SoftInput.AdjustResize);
            // The callback reads CurrentMainExecution when a scan arrives, so scans go to
            // whichever execution is current at that moment, including sub-workflows.
            barcodeService = new BarcodeService(this, s =>
            {
                CurrentMainExecution.OnBarcodeScanned(s);
            });
            // Restores the temp file name saved before recreation. If no callback was assigned,
            // the resolved IFileReferenceService is used and cast to FileReferenceService.
            if (bundle != null && bundle.ContainsKey(TEMP_IMAGE_FILE_KEY))
            {
                if (FileUpploadCallback == null)
                {
                    FileUpploadCallback = (FileReferenceService)Mvx.Resolve<IFileReferenceService>();
                }
                FileUpploadCallback.TempFileName = bundle.GetString(TEMP_IMAGE_FILE_KEY);
            }
        }

        /// <summary>
        /// Scanner events can arrive off the UI thread, so handling is moved onto it before
        /// reaching barcodeService.
        /// </summary>
        private void ExternalScanner_BarcodeScanned(object sender, string e)
        {
            RunOnUiThread(() =>
                    barcodeService.ReceiveFromExternalScanner(e)
            );
        }

        private bool ShouldAddSubTaskViewPadding()
        {
            return this.CurrentMainExecution.ExecutionViewPaddingWithoutLand;
        }

        /// <summary>
        /// Item-creation subtasks get ItemCreationSubTaskView; every other subtask type gets
        /// CheckListSubTaskView. Both use the same margin flag as the current execution.
        /// </summary>
        internal void ShowSubTaskListView(SubTaskViewModel subTaskViewModel)
        {
            var shouldHaveMargin = ShouldAddSubTaskViewPadding();

            SubTaskListFragment subTaskFragment;
            if (subTaskViewModel is ItemCreationSubTaskViewModel)
            {
                subTaskFragment = new ItemCreationSubTaskView { ShouldHaveMargin = shouldHaveMargin };
            }
            else
            {
                subTaskFragment = new CheckListSubTaskView { ShouldHaveMargin = shouldHaveMargin };
            }
            fragmentManager.AddFragment(Resource.Id.main_content_frame,
                   subTaskViewModel, subTaskFragment);
        }

        /// <summary>
        /// Runs when the wrapper view model is assigned and sets up state that OnCreate and later
        /// handlers read. The keyboard setting defaults to true when it is not stored.
        /// </summary>
        protected override void OnViewModelSet()
        {
            FlowApplication.KeyboardCompatibility = Mvx
                .Resolve<ISharedPreferencesService>()
                .GetSharedBool("KeyboardCompatibility", true);
            CurrentMainExecution =
                ViewModel.LastExecutionOrNull();
            fragmentManager.SetViewModel(ViewModel);

            // A process id means a remote notification may exist for this execution, so it is
            // deleted.
            if (CurrentMainExecution.ProcessId != null)
            {
                AndroidRemoteNotificationReceiver.DeleteNotification(
              CurrentMainExecution.ProcessId.Value, BaseContext);
            }
            // Weak subscriptions do not keep this activity alive through the view models. All of
            // them are collected so OnDestroy can clear them.
            subscriptions.Add(ViewModel.CancelCurrentExecutionCommand.WeakSubscribe(CancelCurrentExecutionCommand_CanExecuteChanged));
            subscriptions.Add(((INotifyPropertyChanged)CurrentMainExecution).WeakSubscribe(CurrentMainExecutionOnPropertyChanged));
            subscriptions.Add(((INotifyCollectionChanged)ViewModel.PinnedSteps).WeakSubscribe(PinnedSteps_CollectionChanged));
            // These two events are found by name through reflection. Renaming either event makes
            // GetEvent return null at runtime.
            subscriptions.Add(typeof(MainExecutionWrapperViewModel)
               .GetEvent("OnRemoveSubtask").WeakSubscribe(ViewModel, OnRemoveSubtask));
            subscriptions.Add(typeof(MainExecutionWrapperViewModel)
               .GetEvent("OnHistoryHidden").WeakSubscribe(ViewModel, HideHistory));
            subscriptions.Add(ViewModel.ContextualViewModel.WeakSubscribe(ContexualViewModel_PropertyChanged));
        }

        /// <summary>
        /// Only CurrentPinnedSize changes in landscape trigger an animation. Portrait changes are
        /// ignored here.
        /// </summary>
        private void ContexualViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.IsLandscape && e.PropertyName == nameof(this.ViewModel.ContextualViewModel.CurrentPinnedSize))
            {
                this.AnimateFrom(this.selectedView, this.ViewModel.ContextualViewModel.CurrentPinnedSize);
            }
        }

        /// <summary>
        /// Sets pane widths at once, without animation, on the parents of both fragment views. For
        /// 1200 px and OneThird: contextual 400, execution 800. For Minimized at 80 px: 80 and
        /// 1120. Any other value gives 0 and 1200.
        /// </summary>
        private void SetPinnedSize(PinnedSize pinnedSize)
        {
            var left = contextualFragment.View.Parent as View;
            var right = CurrentExecutionFragment.View.Parent as View;

            var lp1 = left.LayoutParameters;
            var lp2 = right.LayoutParameters;

            if (pinnedSize == PinnedSize.Half)
            {
                lp1.Width = (int)halfScreen;
                lp2.Width = (int)halfScreen;
                this.selectedView = SelectedView.HalfScreen;
            }
            else if (pinnedSize == PinnedSize.OneThird)
            {
                lp1.Width = (int)oneThirdScreen;
                lp2.Width = (int)twoThirds;
                this.selectedView = SelectedView.OneThird;
            }
            else if (pinnedSize == PinnedSize.Minimized)
            {
                lp1.Width = (int)minimizedPinnedWidth;
                lp2.Width = (int)(fullScreen - minimizedPinnedWidth);
                this.selectedView = SelectedView.Hidden;
            }
            else
            {
                lp1.Width = 0;
                lp2.Width = (int)fullScreen;
                this.selectedView = SelectedView.Hidden;
            }

            this.contextualFragment.View.RequestLayout();
            CurrentExecutionFragment.View.RequestLayout();
        }

        /// <summary>
        /// The call at the end passes the contextual pane's parent with fromLeftWidth and
        /// fromRightWidth, and the execution pane's parent with toLeftWidth and toRightWidth. For
        /// example, Hidden to OneThird at 1200 px gives the contextual pane 0 and 400 and the
        /// execution pane 1200 and 800. A pair that no branch matches keeps the initial values and
        /// leaves selectedView unchanged.
        /// </summary>
        private void AnimateFrom(SelectedView currentSize, PinnedSize toSize)
        {
            float fromLeftWidth = 0;
            float fromRightWidth = 0;
            float toLeftWidth = 0;
            float toRightWidth = fullScreen;
            if (currentSize == SelectedView.Hidden)
            {
                fromLeftWidth = 0;
                if (toSize == PinnedSize.OneThird)
                {
                    fromRightWidth = this.oneThirdScreen;
                    toLeftWidth = fullScreen;
                    toRightWidth = this.twoThirds;
                    this.selectedView = SelectedView.OneThird;
                }
                else if (toSize == PinnedSize.Half)
                {
                    fromRightWidth = this.halfScreen;
                    toLeftWidth = fullScreen;
                    toRightWidth = this.halfScreen;
                    this.selectedView = SelectedView.HalfScreen;
                }
                else if (toSize == PinnedSize.Hidden)
                {
                    fromRightWidth = 0;
                    toRightWidth = this.fullScreen;
                    this.selectedView = SelectedView.Hidden;
                }
            }

            else if (currentSize == SelectedView.OneThird)
            {
                // From OneThird the contextual pane starts at 400 and the execution pane at 800
                // (on 1200 px), whatever the target.
                toLeftWidth = this.twoThirds;
                fromLeftWidth = this.oneThirdScreen;
                if (toSize == PinnedSize.Half)
                {
                    fromRightWidth = this.halfScreen;
                    toRightWidth = this.halfScreen;
                    this.selectedView = SelectedView.HalfScreen;
                }
                if (toSize == PinnedSize.Minimized)
                {
                    fromRightWidth = this.minimizedPinnedWidth;
                    toRightWidth = this.fullScreen - this.minimizedPinnedWidth;
                    this.selectedView = SelectedView.Hidden;
                }
                if (toSize == PinnedSize.Hidden)
                {
                    fromRightWidth = 0;
                    toRightWidth = this.fullScreen;
                    this.selectedView = SelectedView.Hidden;
                }
                if (toSize == PinnedSize.OneThird)
                {
                    fromRightWidth = this.oneThirdScreen;
                    toRightWidth = this.twoThirds;
                    this.selectedView = SelectedView.OneThird;
                }
            }

            else if (currentSize == SelectedView.HalfScreen)
            {
                // From HalfScreen both panes start at half width, 600 each on 1200 px.
                toLeftWidth = this.halfScreen;
                fromLeftWidth = this.halfScreen;
                if (toSize == PinnedSize.OneThird)
                {
                    fromRightWidth = this.oneThirdScreen;
                    toRightWidth = this.twoThirds;
                    this.selectedView = SelectedView.OneThird;
                }
                if (toSize == PinnedSize.Minimized)
                {
                    fromRightWidth = this.minimizedPinnedWidth;
                    toRightWidth = this.fullScreen - this.minimizedPinnedWidth;
                    this.selectedView = SelectedView.Hidden;
                }
                if (toSize == PinnedSize.Hidden)
                {
                    fromRightWidth = 0;
                    toRightWidth = this.fullScreen;
                    this.selectedView = SelectedView.Hidden;
                }
                if (toSize == PinnedSize.Half)
                {
                    fromRightWidth = this.halfScreen;
                    toRightWidth = this.halfScreen;
                    this.selectedView = SelectedView.HalfScreen;
                }
            }

            // ResetColumns gets the new selectedView even when the method returns before animating
            // because a view is missing.
            if (this.CurrentExecutionFragment != null)
            {
                if (this.CurrentExecutionFragment is ExecutionFragment)
                {
                    var executionFragment = (ExecutionFragment)this.CurrentExecutionFragment;
                    executionFragment.ResetColumns(this.selectedView);
                }

                if (this.contextualFragment.View == null || this.CurrentExecutionFragment.View == null)
                {
                    return;
                }

                // Any running animation is ended first, so two width animations never act on the
                // panes at once.
                this.animationManager.EndPendingAnimation();
                this.animationManager.WidthAnimation(
                    this.contextualFragment.View.Parent as View,
                    (int)fromLeftWidth,
                    (int)fromRightWidth,
                    this.CurrentExecutionFragment.View.Parent as View,
                    (int)toLeftWidth,
                    (int)toRightWidth);
            }
        }

        /// <summary>
        /// Stores the pending temp file name so a capture started before recreation can still be
        /// resolved in OnActivityResult.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            if (FileUpploadCallback != null)
            {
                outState.PutString(TEMP_IMAGE_FILE_KEY, FileUpploadCallback.TempFileName);
            }
        }

        /// <summary>
        /// Subscriptions are cleared and fragments disposed. The scanner shared through
        /// FlowApplication is destroyed only when the top activity is not another
        /// MainExecutionActivity, so a stacked instance keeps it.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            subscriptions?.Clear();
            contextualFragment?.Dispose();
            contextualFragment = null;
            CurrentExecutionFragment?.Dispose();
            if (!(topActivityResolver.Activity is MainExecutionActivity))
            {
                FlowApplication.HoneywellScannerOrNull?.Destroy();
            }
        }

        /// <summary>
        /// Each scanner is hooked up only while this activity is in the foreground, and OnPause
        /// undoes every step. The title is refreshed because the last execution may have changed
        /// while paused.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (FlowApplication.HoneywellScannerOrNull != null)
            {
                FlowApplication.HoneywellScannerOrNull.BarcodeScanned += ExternalScanner_BarcodeScanned;
                FlowApplication.HoneywellScannerOrNull.Claim(ApplicationContext);
            }
            if (FlowApplication.PanasonicScannerOrNull != null)
            {
                FlowApplication.PanasonicScannerOrNull.Init(this);
                FlowApplication.PanasonicScannerOrNull.BarcodeScanned += ExternalScanner_BarcodeScanned;
            }
            if (FlowApplication.ZebraScannerBroadcastReceiver != null)
            {
                // The broadcast receiver listens for an action built from the app package name. It
                // must be registered here so OnPause can unregister it.
                RegisterReceiver(FlowApplication.ZebraScannerBroadcastReceiver, new IntentFilter(FlowApplication.AppPackageName + ".datawedge"));
                FlowApplication.ZebraScannerBroadcastReceiver.BarcodeScanned += ExternalScanner_BarcodeScanned;
            }
            ActionBar.Title = ViewModel.LastExecutionOrNull().Title;

            this.pingService.StartPingTimer(ViewModel);

            this.animationManager = new AnimationManager(this.ExpandPin);
        }

        /// <summary>
        /// Mirrors OnResume: handlers are removed so resume cycles never add duplicate
        /// subscriptions, then scanners, the receiver, the animation manager and the ping timer are
        /// released.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (FlowApplication.HoneywellScannerOrNull != null)
            {
                FlowApplication.HoneywellScannerOrNull.BarcodeScanned -= ExternalScanner_BarcodeScanned;
                FlowApplication.HoneywellScannerOrNull.Release();
            }
            if (FlowApplication.PanasonicScannerOrNull != null)
            {
                FlowApplication.PanasonicScannerOrNull.BarcodeScanned -= ExternalScanner_BarcodeScanned;
                FlowApplication.PanasonicScannerOrNull.Destroy();
            }
            if (FlowApplication.ZebraScannerBroadcastReceiver != null)
            {
                FlowApplication.ZebraScannerBroadcastReceiver.BarcodeScanned -= ExternalScanner_BarcodeScanned;
                UnregisterReceiver(FlowApplication.ZebraScannerBroadcastReceiver);
            }

            animationManager.Destroy();
            this.pingService.StopPingTimer();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Results with this code come back from an external app. The control id was stored in
            // shared preferences before launch. Guid.Parse throws if that stored value is not a
            // GUID. resultCode is not checked, and every extra is passed as a string, for example
            // {"a":"1"}. Missing data or extras give an empty dictionary.
            if (requestCode == 45632)
            {
                var step = (UserStepViewModel)this.currentMainExecution.CurrentStepOrNull;
                var controlToUpdateId = Mvx.Resolve<ISharedPreferencesService>()
                    .GetSharedString(SharedPrefsKeys.CONTROL_TO_UPDATE_ID);
                var control = step.Controls.FirstOrDefault(c =>
                    c.ControlViewModel.Model.Template.Identity == Guid.Parse(controlToUpdateId)) as
                    ExternalAppLauncherViewModel;
                if (control != null)
                {
                    control.SetCallBackResponse(true,
                        data?.Extras?.KeySet().ToDictionary(k => k, k => data.Extras.GetString(k))
                        ?? new Dictionary<string, string>());
                }

            }
            // A picked content Uri takes priority. Otherwise the file at TempFileName is used, but
            // only if it exists and is not empty; an empty or missing file shows the
            // corrupted-picture message instead.
            if (requestCode == RequestCode && resultCode == Result.Ok && FileUpploadCallback != null)
            {
                if (data != null && data.Data != null)
                {
                    FileUpploadCallback.FileChoosen(data.Data);
                }
                else
                {
                    File file = new File(FileUpploadCallback.TempFileName);
                    if (file.Exists() && file.Length() > 0)
                    {
                        FileUpploadCallback.FileChoosen(Uri.FromFile(file));
                    }
                    else
                    {
                        Toast.MakeText(this,
                            Translations.CorruptedPicture,
                            ToastLength.Long)
                            .Show();
                    }
                }
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
                                                [GeneratedEnum] Permission[] grantResults)
        {
            // Only request code 12345 is handled, and only the first permission and result are
            // looked at. PermissionsCallback must be set before the request is made.
            if (requestCode == 12345 && grantResults.Length > 0)
            {
                if (grantResults[0] == Permission.Granted)
                {
                    PermissionsCallback.PermissionGranted();
                }
                else
                {
                    PermissionsCallback.PermissionRejected(permissions[0]);
                }
            }
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            var action = ev.Action;
            return base.DispatchTouchEvent(ev);
        }

        /// <summary>
        /// Back is routed through NavigateBack, so the base back handling never finishes the
        /// activity directly.
        /// </summary>
        public override void OnBackPressed()
        {
            NavigateBack();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.ExecutionMenu, menu);
            return true;
        }

        /// <summary>
        /// Menu items are cached on every prepare so UpdateActionBarIcons can change them later.
        /// Before the menu exists the cached items are null, which is why UpdateActionBarIcons uses
        /// ?. on them.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            abortWorkflowMenuItem = menu.FindItem(Resource.Id.abort_workflow);
            historyMenuItem = menu.FindItem(Resource.Id.history);
            pauseMenuItem = menu.FindItem(Resource.Id.pause_item);

            UpdateActionBarIcons();

            return base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// While InvalidSitting is set, no menu action runs. Pause and unknown ids both fall
        /// through to NavigateBack.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (ViewModel.InvalidSitting)
            {
                return false;
            }
            switch (item.ItemId)
            {
                case Resource.Id.history:
                    if (ViewModel.LastExecutionOrNull()?.IsHistoryButtonEnabled ?? false)
                    {
                        ToggleHistory();
                    }
                    return true;
                case Resource.Id.abort_workflow:

                    if (!historyShowing)
                    {
                        Quit();
                    }

                    return true;
                case Resource.Id.pause_item:
                default:
                    NavigateBack();
                    return true;
            }
        }

        /// <summary>
        /// The custom transition is used only on phone layouts.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            if (!FlowApplication.IsTabletLayout)
            {
                this.OverridePendingTransition(Resource.Animation.go_forward_in, Resource.Animation.go_forward_out);
            }
        }

        /// <summary>
        /// The fragment is added before CurrentMainExecution changes, so OnAttachFragment, if it
        /// runs during AddFragment, still sees the previous execution.
        /// </summary>
        public void AddExecutionFragment(ExecutionViewModel executionViewModel)
        {
            var executionFragment = new ExecutionFragment();
            this.fragmentManager.AddFragment(Resource.Id.main_content_frame,
                                                         executionViewModel,
                                                         executionFragment);
            CurrentMainExecution = executionViewModel;
        }

        /// <summary>
        /// A nested execution is popped back to its parent. At the root the cancel command runs
        /// instead, when it can.
        /// </summary>
        public void RemoveCurrentExecutionFragment()
        {
            if (this.fragmentManager.CanMoveBack())
            {
                this.fragmentManager.RemoveFragment();
                ViewModel.RemoveExecution();
                CurrentMainExecution = ViewModel.LastExecutionOrNull();
            }
            else if (this.ViewModel.CancelCurrentExecutionCommand.CanExecute())
            {
                this.ViewModel.CancelCurrentExecutionCommand.Execute();
            }
        }

        private void CurrentMainExecutionOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            UpdateActionBarIcons();
        }

        /// <summary>
        /// History icon: black when history is enabled, otherwise tinted with history_icon_tint.
        /// The up button is shown only when cancel cannot execute, the opposite of the abort and
        /// pause items.
        /// </summary>
        private void UpdateActionBarIcons()
        {
            abortWorkflowMenuItem?.SetVisible(ViewModel.CancelCurrentExecutionCommand.CanExecute());
            if (ViewModel.LastExecutionOrNull()?.IsHistoryButtonEnabled ?? false)
            {
                historyMenuItem?.Icon.SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
            }
            else
            {
                historyMenuItem?.Icon.SetColorFilter(
                    new Color(ResourcesCompat.GetColor(Resources, Resource.Color.history_icon_tint, null)),
                    PorterDuff.Mode.SrcIn);
            }

            historyMenuItem?.SetEnabled(ViewModel.LastExecutionOrNull()?.IsHistoryButtonEnabled ?? false);
            pauseMenuItem?.SetVisible(ViewModel.CancelCurrentExecutionCommand.CanExecute());
            this.ActionBar.SetDisplayHomeAsUpEnabled(!ViewModel.CancelCurrentExecutionCommand.CanExecute());
            this.ActionBar.SetHomeButtonEnabled(!ViewModel.CancelCurrentExecutionCommand.CanExecute());
        }

        /// <summary>
        /// Invalidating the menu makes Android call OnPrepareOptionsMenu again, which refreshes the
        /// icons.
        /// </summary>
        private void CancelCurrentExecutionCommand_CanExecuteChanged(object sender, EventArgs e)
        {
            this.InvalidateOptionsMenu();
        }

        private void PinnedSteps_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.contextualFragment.PinnedSteps_CollectionChanged(sender, e);
        }

        /// <summary>
        /// Callback handed to AnimationManager in OnResume. It expands only when the contextual
        /// view model has an expanded pinned step.
        /// </summary>
        private void ExpandPin(object sender, EventArgs e)
        {
            if (this.contextualFragment?.ViewModel?.ExpandedPinnedStep != null)
            {
                this.PinExpander();
            }
        }

        private void PinExpander()
        {
            // Last() throws when PinnedSteps is empty.
            this.contextualFragment.PinnedStepsHelper.ShowPhonePinnedStep(this.ViewModel.PinnedSteps.Last());
        }

        private void MeasureScreen()
        {
            var display = WindowManager.DefaultDisplay;
            var size = new Point();
            display.GetSize(size);
            this.screenWidth = size.X;
            this.screenHeigth = size.Y;
        }

        /// <summary>
        /// RunOnUiThread runs the deletion at once when already on the UI thread and otherwise
        /// posts it. RemoveFromBackstack runs directly on the calling thread.
        /// </summary>
        private void OnRemoveSubtask(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            ViewModel.LastExecutionOrNull()?.DeletePinnedStepsForExecution());
            RemoveFromBackstack();
        }

        /// <summary>
        /// Order: a subtask on a nested stack is popped; otherwise a nested execution pauses its
        /// sub-workflow when it can, or is popped; at the root the back command runs if it can
        /// execute.
        /// </summary>
        private void NavigateBack()
        {
            if (ViewModel.InvalidSitting)
            {
                return;
            }
            if (fragmentManager.CurrentFragment is SubTaskListFragment && fragmentManager.CanMoveBack())
            {
                this.RunOnUiThread(() =>
                {
                    RemoveFromBackstack();
                });
            }
            else if (fragmentManager.CanMoveBack())
            {
                if (currentMainExecution.SubworkflowPausCommand.CanExecute())
                {
                    this.currentMainExecution.SubworkflowPausCommand.Execute();
                }
                else
                {
                    RemoveFromBackstack();
                }
            }
            else if (ViewModel.BackCurrentExecutionCommand.CanExecute())
            {
                ViewModel.BackCurrentExecutionCommand.Execute();
            }
        }

        /// <summary>
        /// Keeps ViewModel stacks in step with the fragment stack: an execution fragment removes an
        /// execution, and any other fragment pops the subtask pushed in OnAttachFragment.
        /// </summary>
        private void RemoveFromBackstack()
        {
            var fragment = fragmentManager.CurrentFragment;
            if (fragment is ExecutionFragment)
            {
                this.ViewModel.RemoveExecution();
            }
            else
            {
                this.ViewModel.ViewModelStack.Pop();
            }
            fragmentManager.RemoveFragment();
            currentMainExecution = ViewModel.LastExecutionOrNull();
        }

        private void Quit()
        {
            if (ViewModel.InvalidSitting)
            {
                return;
            }

            RemoveCurrentExecutionFragment();
        }

        /// <summary>
        /// Enter is always consumed, and also published as a message when the broadcast-receiver
        /// scanner exists. Tab is consumed. Any other key reaches barcodeService before the base
        /// handling.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            var unicodeChar = (char)e.GetUnicodeChar(e.MetaState);

            if (keyCode == Keycode.Enter)
            {
                if (FlowApplication.ZebraScannerBroadcastReceiver != null)
                {
                    messenger.Publish(new ExternalKeyboardEnterMessage(this));
                }
                return true;
            }

            if (unicodeChar == '\t')
            {
                return true;
            }

            barcodeService.Listen(keyCode, e, false);

            return base.OnKeyUp(keyCode, e);
        }
    }
}
