/*
 * Shows a rounded bottom sheet that lists workflow actions and forwards a tapped action to the
 * contextual menu presenter. ContextualMenuDialogSheet gets its presenter and helpers through
 * NewInstance. In OnCreateDialog it inflates its layout, enrols with the presenter and starts the
 * presenter's initialization. OnDestroy disposes the view bag and unenrols.
 * ContextualMenuViewAdapter binds each ContextualMenuItem to a row whose icon, tint and text
 * depend on the item type. On a tap it runs the matching presenter action inside the load mask,
 * between the supplied item-clicked and close callbacks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Google.Android.Material.BottomSheet;
using Android.Widget;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Utilities;
using Android.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    /// <summary>
    /// Its dependencies are set only by NewInstance. A sheet created any other way has a null
    /// presenter, and OnCreateDialog dismisses its dialog straight away.
    /// </summary>
    public class ContextualMenuDialogSheet : BottomSheetDialogFragment, IViewFinder, IContextualMenuView
    {
        /// <summary>
        /// Created in OnCreateDialog from the inflated content view, and every IViewFinder lookup
        /// resolves against it, so view properties such as RecyclerView can be read only after that
        /// point.
        /// </summary>
        private ViewDisposalBag _bag;

        /// <summary>
        /// Keeps the token returned by the presenter's Enrol so that OnDestroy can hand it back
        /// through Unenrol.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private IContextualMenuPresenter? _presenter;

        private IIconResolver? _iconResolver;

        private IColorMixer _colorMixer;

        private ContextualMenuViewAdapter _adapter;

        private ILoadMask _progressOverlay;

        public static ContextualMenuDialogSheet NewInstance(
            IContextualMenuPresenter presenter, 
            IColorMixer colorMixer,
            IIconResolver iconResolver,
            ILoadMask progressOverlay) =>
                new ContextualMenuDialogSheet
                {
                    _presenter = presenter,
                    _colorMixer = colorMixer,
                    _iconResolver = iconResolver,
                    _progressOverlay = progressOverlay
                };

        public override void OnCreate(global::Android.OS.Bundle? savedInstanceState)
        {
            // Retaining the instance keeps the injected presenter and helpers across configuration
            // changes, since they live only in fields and not in the saved bundle.
            RetainInstance = true;
            base.OnCreate(savedInstanceState);

            SetStyle(0, Resource.Style.RoundedDialogSheet);
        }

        public override global::Android.App.Dialog OnCreateDialog(global::Android.OS.Bundle? savedInstanceState)
        {
            global::Android.App.Dialog dialog = base.OnCreateDialog(savedInstanceState);
            // Inflated without a parent because the dialog, not a container, owns this layout.
            View view = View.Inflate(Context, Resource.Layout.Fragment_Home_Contextual_BottomSheet, null);
            dialog.SetContentView(view);

            // Must be created before the RecyclerView property is read below, since that lookup
            // goes through the bag.
            _bag = new ViewDisposalBag(view);

            RecyclerView.SetLayoutManager(new LinearLayoutManager(Context));

            // RevealOnFocusHint exists only from Android P onwards, hence the version check.
            // Turning it off stops a focused child from asking its parents to scroll it into view.
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.P)
                RecyclerView.RevealOnFocusHint = false;

            // The sheet enrols before initialization starts so that the presenter's calls back
            // into IContextualMenuView have a target. Without a presenter there is nothing to
            // show, so the dialog is dismissed.
            if (_presenter != null)
            {
                _presenterUnenroller.Put(_presenter.Enrol(this));
                _presenter.OnInitialize.Start();
            }
            else
                dialog.Dismiss(); 

            return dialog;
        }

        /// <summary>
        /// Hides the dialog without dismissing it, so the fragment and its enrolment stay alive,
        /// and blocks cancelling while it is hidden.
        /// </summary>
        private void ItemClicked()
        {
            Dialog.Hide();
            Dialog.SetCancelable(false);
        }

        public override void OnDestroy()
        {
            // The bag is null if OnCreateDialog never ran, hence the null-conditional; views are
            // disposed before the presenter is unenrolled.
            _bag?.Dispose();
            base.OnDestroy();
            _presenterUnenroller.Do(u => u.Unenrol());
        }

        private RecyclerView RecyclerView => ViewFinderExtensions.RecyclerView(this, Resource.Id.contextualRecyclerView);
        private ImageView WorkflowIcon => this.ImageView(Resource.Id.contextualWorkflowIcon);
        private TextView WorkflowTitle => this.TextView(Resource.Id.contextualWorkflowTitle);

        TView IViewFinder.View<TView>(int id) => _bag.View<TView>(id);
    }

    public class ContextualMenuViewAdapter : Shared.Util.Recycler.RecyclerViewAdapter<Shared.Util.Recycler.DisposalBagRecyclerViewHolder>
    {
        private readonly IReadOnlyList<ContextualMenuItem> _menuItems;
        /// <summary>
        /// Invoked synchronously on a tap, before the presenter action starts.
        /// </summary>
        private readonly Action _itemClicked;
        /// <summary>
        /// Invoked only after the presenter action's task has completed.
        /// </summary>
        private readonly Action _closeAction;
        private readonly IContextualMenuPresenter _presenter;
        private readonly ILoadMask _progressOverlay;

        public ContextualMenuViewAdapter(
            IReadOnlyList<ContextualMenuItem> menuItems, 
            Action itemClicked, 
            Action closeAction,
            IContextualMenuPresenter presenter,
            ILoadMask progressOverlay)
        {
            _menuItems = menuItems;
            _itemClicked = itemClicked;
            _closeAction = closeAction;
            _presenter = presenter;
            _progressOverlay = progressOverlay;
        }

        /// <summary>
        /// One row per menu item, so an empty list shows an empty sheet.
        /// </summary>
        public override int ItemCount => _menuItems.Count;

        public override void BindTyped(Shared.Util.Recycler.DisposalBagRecyclerViewHolder viewHolder, int position)
        {
            var item = _menuItems[position];
            var iconResource = ResourceIdForIcon(item.ItemType);

            var color = ColorForItem(item.ItemType, viewHolder.ItemView.Context);

            var image = viewHolder.ImageView(Resource.Id.contextualItemIcon);
            image.SetImageDrawable(AndroidX.Core.Content.ContextCompat.GetDrawable(viewHolder.ItemView.Context, iconResource));
            image.SetColorFilter(color, PorterDuff.Mode.SrcIn);

            viewHolder.TextView(Resource.Id.contextualItemText).Text = item.ItemText;

            // The listener is replaced on every bind and captures the item at bind time, so a
            // recycled row acts only for the item it currently shows. The close callback waits for
            // the awaited presenter action to finish.
            viewHolder.ItemView.SetOnClickListener(new ActionClickListener(async () =>
            {
                _itemClicked.Invoke();
                await ContextualItemClicked(item.ItemType);
                _closeAction.Invoke();
            }));
        }

        /// <summary>
        /// Types without an icon of their own fall back to the help icon.
        /// </summary>
        private int ResourceIdForIcon(ContextualMenuItemType type) =>
            type switch
            {
                ContextualMenuItemType.Start => Resource.Drawable.ic_vector_play_circle_outline,
                ContextualMenuItemType.Restart => Resource.Drawable.ic_vector_round_refresh,
                ContextualMenuItemType.Stop => Resource.Drawable.ic_vector_cancel,
                _ => Resource.Drawable.ic_vector_helpcenter
            };

        /// <summary>
        /// Each known action runs inside the load mask. Any other type completes at once, so
        /// tapping it still runs both callbacks but makes no presenter call.
        /// </summary>
        private Task ContextualItemClicked(ContextualMenuItemType type) =>
            type switch
            {
                ContextualMenuItemType.Start =>_presenter.OnStartWorkflow.InLoadMask(_progressOverlay).Run(),
                ContextualMenuItemType.Restart => _presenter.OnRestartWorkflow.InLoadMask(_progressOverlay).Run(),
                ContextualMenuItemType.Stop => _presenter.OnStopWorkflow.InLoadMask(_progressOverlay).Run(),
                _ => Task.CompletedTask
            };

        /// <summary>
        /// Stop is tinted with the highlight red and every other type is black. SrcIn in BindTyped
        /// paints the whole icon shape in that colour.
        /// </summary>
        private Color ColorForItem(ContextualMenuItemType type, global::Android.Content.Context context) => 
            type == ContextualMenuItemType.Stop 
                ? AndroidX.Core.Content.ContextCompat.GetColor(context, Resource.Color.RedHighlight).ToAndroidColor() 
                : global::Android.Graphics.Color.Black;
                    
        public override RecyclerView.ViewHolder Create(View itemView, int resourceId) =>
            new Shared.Util.Recycler.DisposalBagRecyclerViewHolder(itemView);

        /// <summary>
        /// Every position uses the same row layout.
        /// </summary>
        public override int ResourceIdForPosition(int position) =>
            Resource.Layout.Item_Home_Contextual_Item;
    }
}
