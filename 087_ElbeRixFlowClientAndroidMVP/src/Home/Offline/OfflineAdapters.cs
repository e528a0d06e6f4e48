/*
 * Provides the Android views for offline data: an optional section header, a list of queue groups,
 * a bottom sheet listing queue items, and a background service that runs one suitcase download per
 * intent. The bottom sheet enrols itself with its presenter, which then fills it through
 * Initialize and keeps it current through UpdateItem and RemoveItem. Retry and delete taps on a
 * row go back through the sheet to the presenter. Both list adapters copy the lists they are
 * given, find rows by id and share the status-to-icon mapping in OfflineIconExtension.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.BottomSheet;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using System.Linq;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Offline {

	internal class OfflineDataSegmentHeaderAdapter : ComposableRecyclerViewAdapter {

		private readonly string _text;
		private readonly Func<bool> _shouldShow;
		private readonly Action _downloadAllAction;

		private readonly int _resourceId = Resource.Layout.Item_Offline_Data_Header;

		public OfflineDataSegmentHeaderAdapter(string text, Func<bool> shouldShow, Action downloadAllAction) {
			_text = text;
			_shouldShow = shouldShow;
			_downloadAllAction = downloadAllAction;
		}

		/// <summary>
		/// Checked each time the RecyclerView asks for the count, so the header takes zero or one
		/// position depending on what the predicate returns at that moment.
		/// </summary>
		public override int ItemCount => _shouldShow() ? 1 : 0;

		public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) {
			viewHolder.TextView(Resource.Id.offlineDataCategoryText).Text = _text;

			// A new listener replaces the old one on every bind. If downloadAllAction is null, a
			// tap does nothing.
			viewHolder.ViewGroup(Resource.Id.offlineDataDownloadAllSegment).SetOnClickListener(new ActionClickListener(() => {
				_downloadAllAction?.Invoke();
			}));
		}

		public override RecyclerView.ViewHolder Create(View itemView, int resourceId) => new DisposalBagRecyclerViewHolder(itemView);

		public override bool CreatesResourceId(int resourceId) => resourceId == _resourceId;
		public override int ResourceIdForPosition(int position) => _resourceId;
	}

	public static class OfflineIconExtension {

		/// <summary>
		/// The switch has no default arm. Any status other than these four throws
		/// SwitchExpressionException at runtime.
		/// </summary>
		public static int ProgressIcon(this TransactionStatus status) =>
			status switch {
				TransactionStatus.Ok    => Resource.Drawable.ic_vector_check_circle,
				TransactionStatus.Error => Resource.Drawable.mtrl_ic_error,
				TransactionStatus.Wait  => Resource.Drawable.ic_vector_cloud_circle,
				TransactionStatus.Retry => Resource.Drawable.ic_vector_clock
			};

		/// <summary>
		/// Only Error and Ok get highlight colours. Wait, Retry and every other status fall back to
		/// black.
		/// </summary>
		public static Color GetIconColor(this TransactionStatus status, global::Android.Content.Context context) =>
			status switch {
				TransactionStatus.Error => ContextCompat.GetColor(context, Resource.Color.RedHighlight).ToAndroidColor(),
				TransactionStatus.Ok => ContextCompat.GetColor(context, Resource.Color.GreenHighlight).ToAndroidColor(),
				_                       => Color.Black
			};
	}

	internal class QueueGroupsRecyclerViewAdapter : ComposableRecyclerViewAdapter {

		private readonly IIconResolver _iconResolver;
		private readonly IQueueGroupClickListener _queueGroupClickListener;

		/// <summary>
		/// Holds its own copy of the caller's list, so UpdateQueueGroup can replace entries without
		/// changing the caller's list.
		/// </summary>
		private readonly List<QueueGroup> _queueGroups;

		private readonly int _resourceId = Resource.Layout.Item_Offline_Transaction;

		public QueueGroupsRecyclerViewAdapter(IIconResolver iconResolver, IReadOnlyList<QueueGroup> queueGroups, IQueueGroupClickListener queueGroupClickListener) { 
			_iconResolver = iconResolver;
			_queueGroupClickListener = queueGroupClickListener;
			_queueGroups = queueGroups.ToList();
		}

		public override int ItemCount => _queueGroups.Count;

		public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) {
			var queueGroup = _queueGroups[position];

			// The lambda captures the group bound at this position. A rebind replaces the
			// listener, so a recycled holder never reports a stale group.
			viewHolder.ItemView.SetOnClickListener(new ActionClickListener(() => _queueGroupClickListener.OnQueueGroupClicked(queueGroup)));

			viewHolder.ImageView(Resource.Id.transactionIcon).SetImageDrawable(
				_iconResolver.Resolve(queueGroup.Icon())
					.GetIcon()
			);

			// The transaction icon is tinted black for every group, whatever its status.
			viewHolder.ImageView(Resource.Id.transactionIcon).SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);
			
			// Relative wording is computed from the clock at bind time. It only changes when the
			// row is bound again, for example after UpdateQueueGroup.
			viewHolder.TextView(Resource.Id.transactionTitle).Text = queueGroup.DateRangeText(DateTime.Now, System.Globalization.CultureInfo.CurrentCulture);
			viewHolder.TextView(Resource.Id.transactionDescription).Text = queueGroup.Name();

			viewHolder.TextView(Resource.Id.transactionProgressText).Text = queueGroup.Processed();

			// Wait rows skip setting the drawable and the tint. A recycled holder may still hold
			// an old icon, but the next lines hide that icon and show the progress bar instead.
			if(queueGroup.Status() != TransactionStatus.Wait) {

				viewHolder.ImageView(Resource.Id.transactionProgressIcon).SetImageDrawable(
					ContextCompat.GetDrawable(viewHolder.ItemView.Context, queueGroup.Status().ProgressIcon())
				);

				viewHolder.ImageView(Resource.Id.transactionProgressIcon)
					.SetColorFilter(queueGroup.Status().GetIconColor(viewHolder.ItemView.Context), PorterDuff.Mode.SrcIn);
			}

			viewHolder.ImageView(Resource.Id.transactionProgressIcon).Visibility = queueGroup.Status() != TransactionStatus.Wait ? ViewStates.Visible : ViewStates.Gone;
			viewHolder.ProgressBar(Resource.Id.transactionProgressBar).Visibility = queueGroup.Status() == TransactionStatus.Wait ? ViewStates.Visible : ViewStates.Gone;
		}

		public void UpdateQueueGroup(QueueGroup queueGroup) {
			// Matches on Id with Equals and replaces only the first match. A negative index,
			// meaning no match, leaves the list and the view untouched.
			var index = _queueGroups.FirstIndexWhere(q => q.Id().Equals(queueGroup.Id()));

			if(index >= 0) {
				_queueGroups[index] = queueGroup;

				NotifyItemChanged(index);
			}
		}

		public override RecyclerView.ViewHolder Create(View itemView, int resourceId) => new DisposalBagRecyclerViewHolder(itemView);

		public override bool CreatesResourceId(int resourceId) => resourceId == _resourceId;
		public override int ResourceIdForPosition(int position) => _resourceId;
	}

	/// <summary>
	/// IntentService runs OnHandleIntent on a worker thread and handles queued intents one at a
	/// time.
	/// </summary>
	[Service]
	public class SuitcaseDownloadService : IntentService {

		private ISuitcaseDownloadOperationFactory _factory;
		private ISuitcaseStatusManager _statusManager;
		private IThiefViewer _thiefViewer;

		public const string SuitcaseIdBundleKey = "se.elberix.flow.ng.SuitcaseId";

		public SuitcaseDownloadService() : base("Suitcase Downloader") { }

		public override void OnCreate() {
			// Dependencies are supplied before base.OnCreate, so the fields are set by the time
			// any intent arrives.
			ViewInjector.Instance.Inject(this);
			base.OnCreate();
		}

		public void Inject(ISuitcaseDownloadOperationFactory downloadOperationFactory, ISuitcaseStatusManager statusManager, IThiefViewer thiefViewer) {
			_factory = downloadOperationFactory;
			_statusManager = statusManager;
			_thiefViewer = thiefViewer;
		}

		protected override void OnHandleIntent(Intent intent) {
			// The extra must hold a Guid string. A missing or malformed value makes Guid.Parse
			// throw before anything is reported.
			var suitcaseId = Guid.Parse(intent.GetStringExtra(SuitcaseIdBundleKey));

			var downloadOperation = _factory.Create(suitcaseId);

			// Start is reported before Run. The three callbacks report success, failure with the
			// given message, and failure with an empty message that also shows the thief view.
			_statusManager.ReportDownloadStarted(suitcaseId);

			downloadOperation.Run(
				() => { _statusManager.ReportDownloadCompleted(suitcaseId); },
				error => { _statusManager.ReportDownloadFailed(suitcaseId, error); },
				() => {
					_statusManager.ReportDownloadFailed(suitcaseId, "");
					_thiefViewer.ShowThief();
				});
		}
	}

	public class TransactionDialogSheet : BottomSheetDialogFragment, IViewFinder, IOfflineQueueView, ITransactionRowClickListener {

		/// <summary>
		/// Holds the unenroller returned by Enrol so OnDestroy can detach the sheet from the
		/// presenter.
		/// </summary>
		private readonly SingleUse<Unenroller> _offlineQueuePresenterUnenroller = new SingleUse<Unenroller>();

		private ViewDisposalBag _bag;
		private IOfflineQueueViewPresenter _presenter;
		private TransactionViewAdapter _transactionViewAdapter;

		private ITransactionStrings _transactionStrings;
		private Action<string> _closeListener;
		private IMaybe<string> _group;

		/// <summary>
		/// The fields are set through an object initializer and are not written to a Bundle. They
		/// survive configuration changes only because OnCreate sets RetainInstance.
		/// </summary>
		public static TransactionDialogSheet NewInstance(IOfflineQueueViewPresenter presenter, 
			IMaybe<string> group, 
			Action<string> dialogCloseListener, 
			ITransactionStrings transactionStrings) => new() {
				_presenter = presenter,
				_closeListener = dialogCloseListener, 
				_group = group,
				_transactionStrings = transactionStrings};

		public override void OnCreate(Bundle savedInstanceState) {
			RetainInstance = true;

			base.OnCreate(savedInstanceState);

			SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.RoundedDialogSheet);
		}

		public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState) {
			var bottomSheetDialog = base.OnCreateDialog(savedInstanceState);

			var view = View.Inflate(Context, Resource.Layout.Fragment_Offline_BottomSheet, null);

			// If the window is already laid out, the sheet is sized directly to 80 percent of its
			// height; a 2000 px decor view gives 1600 px.
			if(Activity!.Window.DecorView.Height > 0) {
				var layoutParams = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(Activity.Window.DecorView.Height * 0.8));
				bottomSheetDialog.SetContentView(view, layoutParams);
			} else {
				// When the height is still zero, sizing waits until after layout. By then
				// LayoutParameters has been assigned by SetContentView.
				view.Post(() => {
					view.LayoutParameters!.Height = (int)(Activity.Window.DecorView.Height * 0.8);
					view.RequestLayout();
				});

				bottomSheetDialog.SetContentView(view);
			}

			// IViewFinder.View reads from _bag. The bag must exist before the RecyclerView and
			// text view properties below are used.
			_bag = new ViewDisposalBag(view);

			RecyclerView.SetLayoutManager(new LinearLayoutManager(Context));

			if((int)Build.VERSION.SdkInt >= 25) {
				// Stops the list from asking to be scrolled into view when it gains focus. It is
				// set only on the API levels the guard allows.
				RecyclerView.RevealOnFocusHint = false;
			}

			// Enrolment comes before OnInitialize.Start, so the sheet is registered with the
			// presenter when initialization runs.
			_offlineQueuePresenterUnenroller.Put(_presenter.Enrol(this));

			_presenter.OnInitialize.Start();

			return bottomSheetDialog;
		}

		/// <summary>
		/// Creates the adapter that UpdateItem and RemoveItem use, so it must run before either of
		/// them. Each call replaces the adapter.
		/// </summary>
		public void Initialize(string title, IReadOnlyList<QueueItem> items) {
			_transactionViewAdapter = new TransactionViewAdapter(items, this);

			RecyclerView.SetAdapter(_transactionViewAdapter.ToRealAdapter());
			
			TransactionTitle.Text = title;
			
			TransactionEmptyView.Text = _transactionStrings.NoTransactions;
			// Visibility is set here only, from the initial item count. RemoveItem does not change
			// it.
			TransactionEmptyView.Visibility = items.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
		}

		public void UpdateItem(QueueItem item) => _transactionViewAdapter.UpdateItem(item);
		public void RemoveItem(QueueItem item) => _transactionViewAdapter.RemoveItem(item);

		public void RetryQueueItem(QueueItem item) => _presenter.OnRetry.Start(item);
		public void DeleteQueueItem(QueueItem item) => _presenter.OnRemove.Start(item);

		public override void OnDestroy() {
			// The close listener is called only when a group is present. Unenrolment happens after
			// base.OnDestroy, so the presenter stays attached until the very end.
			_group.IfSome(g => { _closeListener?.Invoke(g); });
			_bag?.Dispose();
			base.OnDestroy();
			_offlineQueuePresenterUnenroller.Do(u => u.Unenrol());
		}

		TView IViewFinder.View<TView>(int id) => _bag.View<TView>(id);
		
		private RecyclerView RecyclerView => this.RecyclerView(Resource.Id.transactionsRecyclerView);
		private TextView TransactionEmptyView => this.TextView(Resource.Id.transactionsEmpty);
		private TextView TransactionTitle => this.TextView(Resource.Id.transactionRowTitle);
	}

	public class TransactionViewAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder> {

		private readonly ITransactionRowClickListener _transactionRowClickListener;
		private readonly List<QueueItem> _items;

		public TransactionViewAdapter(IReadOnlyList<QueueItem> items, ITransactionRowClickListener transactionRowClickListener) {
			_transactionRowClickListener = transactionRowClickListener;
			_items = items.ToList();
		}

		public override int ItemCount => _items.Count;

		public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) {
			var item = _items[position];

			// Same rule as the queue group rows: Wait shows a spinner, and every other status
			// shows a tinted icon.
			if(item.Status() != TransactionStatus.Wait) {

				viewHolder.ImageView(Resource.Id.transactionRowIcon).SetImageDrawable(
					ContextCompat.GetDrawable(viewHolder.ItemView.Context, item.Status().ProgressIcon())
				);

				viewHolder.ImageView(Resource.Id.transactionRowIcon).SetColorFilter(item.Status().GetIconColor(viewHolder.ItemView.Context), PorterDuff.Mode.SrcIn);
			}

			viewHolder.ImageView(Resource.Id.transactionRowIcon).Visibility = item.Status() != TransactionStatus.Wait ? ViewStates.Visible : ViewStates.Gone;
			viewHolder.ProgressBar(Resource.Id.transactionRowProgressBar).Visibility = item.Status() == TransactionStatus.Wait ? ViewStates.Visible : ViewStates.Gone;

			viewHolder.TextView(Resource.Id.transactionRowTitle).Text = item.Title();
			
			var error = viewHolder.TextView(Resource.Id.transactionRowError);
			error.Visibility = item.Status() == TransactionStatus.Error ? ViewStates.Visible : ViewStates.Gone;
			error.Text = item.ErrorMessage();

			var retry = viewHolder.MaterialButton(Resource.Id.transactionRowRetry);
			retry.Visibility = item.Status() == TransactionStatus.Error ? ViewStates.Visible : ViewStates.Gone;

			var delete = viewHolder.MaterialButton(Resource.Id.transactionRowDelete);
			delete.Visibility = item.Status() == TransactionStatus.Error ? ViewStates.Visible : ViewStates.Gone;

			// Listeners are attached only for Error rows. On other rows the buttons are hidden, so
			// a listener left on a recycled holder cannot be tapped.
			if(item.Status() == TransactionStatus.Error) {
				retry.SetOnClickListener(new ActionClickListener(() => _transactionRowClickListener.RetryQueueItem(item)));
				delete.SetOnClickListener(new ActionClickListener(() => _transactionRowClickListener.DeleteQueueItem(item)));
			}
		}

		public override RecyclerView.ViewHolder Create(View itemView, int resourceId) => new DisposalBagRecyclerViewHolder(itemView);

		public override int ResourceIdForPosition(int position) => Resource.Layout.Item_Offline_TransactionRow;

		public void UpdateItem(QueueItem item) {
			// Finds the first row whose ItemId equals the item's. If none matches, the update is
			// ignored.
			var index = _items.FirstIndexWhere(i => i.ItemId() == item.ItemId());

			if(index >= 0) {
				_items[index] = item;

				NotifyItemChanged(index);
			}
		}

		public void RemoveItem(QueueItem item) {
			var index = _items.FirstIndexWhere(i => i.ItemId() == item.ItemId());

			if(index >= 0) {
				_items.RemoveAt(index);

				// Removing index 2 from five rows tells the RecyclerView that the rows at 3 and 4
				// now sit at 2 and 3.
				NotifyItemRangeRemoved(index, 1);
			}
		}
	}
}
