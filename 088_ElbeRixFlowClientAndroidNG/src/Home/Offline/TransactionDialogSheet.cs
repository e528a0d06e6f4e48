/*
 * Bottom sheet that shows the offline transaction queue and serves as the view for an offline
 * queue presenter. NewInstance stores the presenter, group, close callback and strings in fields.
 * OnCreateDialog inflates the sheet at 80% of the window height, enrols the sheet with the
 * presenter and starts its initialize action. Initialize builds the list adapter, and UpdateItem
 * and RemoveItem need it to have run first. Row buttons call back into RetryQueueItem and
 * DeleteQueueItem, which start the presenter's retry and remove actions. OnDestroy reports the
 * group, disposes the views and unenrols.
 */
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using Java.Util.Concurrent.Atomic;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    public class TransactionDialogSheet : BottomSheetDialogFragment, IViewFinder, IOfflineQueueView, ITransactionRowClickListener
    {
        private ViewDisposalBag _bag;
        private IOfflineQueueViewPresenter _presenter;
        private TransactionViewAdapter _transactionViewAdapter;

        /// <summary>
        /// Holds the handle returned by Enrol so OnDestroy can unenrol from the presenter.
        /// </summary>
        private readonly SingleUse<Unenroller> _offlineQueuePresenterUnenroller = new SingleUse<Unenroller>();
        private ITransactionStrings _transactionStrings;
        private Action<string> _closeListener;

        /// <summary>
        /// When it has a value, it is passed to the close listener on destroy; when it is empty the
        /// listener is not called.
        /// </summary>
        private IMaybe<string> _group;

        public static TransactionDialogSheet NewInstance(IOfflineQueueViewPresenter presenter, IMaybe<string> group, Action<string> dialogCloseListener, ITransactionStrings transactionStrings)
        {
            return new TransactionDialogSheet { _presenter = presenter, _closeListener = dialogCloseListener, _group = group, _transactionStrings = transactionStrings };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // retain this fragment
            RetainInstance = true;

            base.OnCreate(savedInstanceState);

            SetStyle(StyleNormal, Resource.Style.BottomSheetTheme);
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);

            var view = global::Android.Views.View.Inflate(this.Context, Resource.Layout.add_bottomsheet_transactions, null);
            // If the window is already measured, the sheet is sized at once, e.g. a 2000 px decor
            // view gives 1600 px. Otherwise the height is still 0, so the resize is posted for
            // after layout.
            if (Activity.Window.DecorView.Height > 0)
            {
                ViewGroup.LayoutParams layoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(Activity.Window.DecorView.Height * 0.8));
                dialog.SetContentView(view, layoutParameters);
            }
            else
            {
                view.Post(() =>
                {
                    // Runs after SetContentView below has attached the view, so LayoutParameters
                    // exists and the decor view has a height.
                    view.LayoutParameters.Height = (int)(Activity.Window.DecorView.Height * 0.8);
                    view.RequestLayout();
                });

                dialog.SetContentView(view);
            }

            // GetView reads through this bag, so the RecyclerView and text view properties only
            // work from this point on.
            _bag = new ViewDisposalBag(view);

            RecyclerView.SetLayoutManager(new LinearLayoutManager(this.Context));

            // Guarded because RevealOnFocusHint only exists from API level 25.
            if (OperatingSystem.IsAndroidVersionAtLeast(25))
            {
                RecyclerView.RevealOnFocusHint = false;
            }

            // Enrols before starting initialization so the presenter already has this view to call
            // back into.
            _offlineQueuePresenterUnenroller.Put(_presenter.Enrol(this));
            _presenter.OnInitialize.Start();

            return dialog;
        }

        public void Initialize(string title, IReadOnlyList<QueueItem> items)
        {
            _transactionViewAdapter = new TransactionViewAdapter(items, this);
            RecyclerView.SetAdapter(_transactionViewAdapter.ToRealAdapter());
            TransactionTitle.Text = title;
            TransactionEmptyView.Text = _transactionStrings.NoTransactions;
            // The empty message shows only when the initial list has no items.
            TransactionEmptyView.Visibility = items.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        public void UpdateItem(QueueItem item)
        {
            _transactionViewAdapter.UpdateItem(item);
        }

        public void RemoveItem(QueueItem item)
        {
            _transactionViewAdapter.RemoveItem(item);
        }

        public void RetryQueueItem(QueueItem item)
        {
            _presenter.OnRetry.Start(item);
        }

        public void DeleteQueueItem(QueueItem item)
        {
            _presenter.OnRemove.Start(item);
        }

        public override void OnDestroy()
        {
            _group.IfSome(g =>
            {
                // The close listener may be null, in which case nothing is reported.
                _closeListener?.Invoke(g);
            });
            _bag?.Dispose();
            base.OnDestroy();
            // Unenrolment happens last, after the views are disposed and the base fragment is torn
            // down.
            _offlineQueuePresenterUnenroller.Do(u => u.Unenrol());
        }

        TView IViewFinder.GetView<TView>(int id)
        {
            // Returns null until OnCreateDialog has created the bag.
            return _bag?.GetView<TView>(id);
        }

        /// <summary>
        /// Each access looks the view up again through IViewFinder rather than caching it.
        /// </summary>
        RecyclerView RecyclerView => this.RecyclerView(Resource.Id.transactions_recyclerViewTransactions);
        global::Android.Widget.TextView TransactionEmptyView => this.TextView(Resource.Id.transactions_textViewEmpty);
        global::Android.Widget.TextView TransactionTitle => this.TextView(Resource.Id.transactions_textViewTitle);
    }
}
