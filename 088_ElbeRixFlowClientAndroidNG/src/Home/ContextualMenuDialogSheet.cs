/*
 * Shows a workflow's contextual menu as a bottom sheet. NewInstance stores the presenter, icon
 * resolver and load mask in fields. OnCreateDialog inflates the layout, enrols this sheet with the
 * presenter as its view, and starts the presenter's initialize command. Initialize, from the view
 * contract, fills in the title, the icon and the item list. View lookups go through a disposal bag
 * that exists only after OnCreateDialog, and OnDestroy disposes that bag and undoes the enrolment.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Home;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    public class ContextualMenuDialogSheet : BottomSheetDialogFragment, IViewFinder, IContextualMenuView
    {
        private ViewDisposalBag _bag;
        private IContextualMenuPresenter _presenter;
        private IIconResolver _iconResolver;
        private ContextualMenuViewAdapter _adapter;
        /// <summary>
        /// Holds the handle returned by Enrol so that OnDestroy can undo the enrolment.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private ILoadMask _progressOverlay;

        public static ContextualMenuDialogSheet NewInstance(
            IContextualMenuPresenter presenter,
            IIconResolver iconResolver,
            ILoadMask progressOverlay)
        {
            return new ContextualMenuDialogSheet 
            {
                _presenter = presenter,
                _iconResolver = iconResolver,
                _progressOverlay = progressOverlay
            };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // Keeps this fragment instance across configuration changes, so the fields set in
            // NewInstance, which are not in the arguments bundle, survive rotation.
            RetainInstance = true;
            base.OnCreate(savedInstanceState);

            SetStyle(DialogFragment.StyleNormal, Resource.Style.RacketBottomSheetDialogTheme);
        }

        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var sheetDialog = base.OnCreateDialog(savedInstanceState);

            var view = View.Inflate(Context, Resource.Layout.contextual_menu_view, null);
            sheetDialog.SetContentView(view);

            // Must come before the next line, because the RecyclerView property resolves its view
            // through this bag.
            _bag = new ViewDisposalBag(view);
            RecyclerView.SetLayoutManager(new LinearLayoutManager(Context)); 
            // RevealOnFocusHint exists only from API 25 on; setting it false stops the list asking
            // to be scrolled into view when it gains focus.
            if (OperatingSystem.IsAndroidVersionAtLeast(25))
            {
                RecyclerView.RevealOnFocusHint = false;
            }

            // A sheet created without NewInstance, for example by the system's default
            // constructor, has no presenter and cannot be filled, so it dismisses itself.
            if (_presenter != null)
            {
                // Enrolling comes before starting initialize so that the presenter's calls back to
                // the view reach this sheet.
                _presenterUnenroller.Put(_presenter.Enrol(this));
                _presenter.OnInitialize.Start();
            }
            else
            {
                sheetDialog.Dismiss();
            }

            return sheetDialog;
        }

        public void Initialize(Workflow workflow, List<ContextualMenuItem> menuItems)
        {
            WorkflowTitle.Text = workflow.Title;
            WorkflowIcon.SetImageDrawable(_iconResolver.Resolve(workflow.Icon).GetIcon());
            // The adapter hides the sheet on a click, runs the item's action, and then calls
            // Dismiss.
            _adapter = new ContextualMenuViewAdapter(menuItems, ItemClicked, Dismiss, _presenter, _progressOverlay);
            RecyclerView.SetAdapter(_adapter.ToRealAdapter());
        }

        /// <summary>
        /// Hides the sheet without dismissing it, and blocks cancelling while the item's action
        /// runs; Dismiss follows once the action completes.
        /// </summary>
        private void ItemClicked()
        {
            Dialog.Hide();
            Dialog.SetCancelable(false);
        }

        public override void OnDestroy()
        {
            // The bag is null if OnCreateDialog never ran.
            _bag?.Dispose();
            base.OnDestroy();
            
            _presenterUnenroller.Do(u => u.Unenrol());
        }

        /// <summary>
        /// Each access looks the view up again through IViewFinder, so these properties only work
        /// after the bag is created.
        /// </summary>
        private RecyclerView RecyclerView => this.RecyclerView(Resource.Id.contextualMenuRecyclerView);
        private ImageView WorkflowIcon => this.ImageView(Resource.Id.workflowIcon);
        private TextView WorkflowTitle => this.TextView(Resource.Id.workflowTitle);

        TView IViewFinder.GetView<TView>(int id) => _bag.GetView<TView>(id);
    }
}
