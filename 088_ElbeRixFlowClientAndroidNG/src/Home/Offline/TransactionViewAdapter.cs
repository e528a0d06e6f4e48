/*
 * Lists offline queue items in the transaction sheet, one row layout per item, and keeps its own
 * copy of the items. Each bind shows either a status icon or, while the item is sending, a
 * progress spinner. Error text and recover and delete buttons appear only for items in the Error
 * status, and their clicks go to the row click listener. UpdateItem and RemoveItem find an item by
 * ItemId and refresh or drop only that row.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Button;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    public class TransactionViewAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder>
    {
        private readonly ITransactionRowClickListener _transactionRowClickListener;
        private readonly List<QueueItem> _items;

        public TransactionViewAdapter(IReadOnlyList<QueueItem> items, ITransactionRowClickListener transactionRowClickListener)
        {
            _transactionRowClickListener = transactionRowClickListener;
            // Copied so removals and replacements never touch the caller's list.
            _items = items.ToList();
        }

        public override int ItemCount => _items.Count;

        public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position)
        {

            var item = _items[position];
            // The icon drawable and tint are set only when there is no spinner; for Sending the
            // icon is hidden below instead.
            if (item.Status() != TransactionStatus.Sending)
            {
                viewHolder.ImageView(Resource.Id.transactionrow_statusIcon).SetImageDrawable(ContextCompat.GetDrawable(viewHolder.ItemView.Context, item.Status().ProgressIcon()));
                viewHolder.ImageView(Resource.Id.transactionrow_statusIcon)
                    .SetColorFilter(item.Status().GetIconColor(viewHolder.ItemView.Context), PorterDuff.Mode.SrcIn);
            }

            viewHolder.ImageView(Resource.Id.transactionrow_statusIcon).Visibility = item.Status() != TransactionStatus.Sending ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ProgressBar(Resource.Id.transactionrow_statusProgress).Visibility = item.Status() == TransactionStatus.Sending ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.TextView(Resource.Id.transactionrow_title).Text = item.Title();

            var errorTextView = viewHolder.TextView(Resource.Id.transactionrow_error);
            errorTextView.Visibility = item.Status() == TransactionStatus.Error ? ViewStates.Visible : ViewStates.Gone;
            // The text is always set but is visible only for Error.
            errorTextView.Text = item.ErrorMessage();

            var recover = viewHolder.MaterialButton(Resource.Id.transactionrow_recover);
            recover.Visibility = item.Status() == TransactionStatus.Error ? ViewStates.Visible : ViewStates.Gone;

            var delete = viewHolder.MaterialButton(Resource.Id.transactionrow_delete);
            delete.Visibility = item.Status() == TransactionStatus.Error ? ViewStates.Visible : ViewStates.Gone;

            // Listeners are attached only for Error; in other statuses both buttons are hidden, so
            // a listener left by a recycled row cannot be clicked.
            if (item.Status() == TransactionStatus.Error)
            {
                recover.SetOnClickListener(new ActionClickListener(() => _transactionRowClickListener.RetryQueueItem(item)));
                delete.SetOnClickListener(new ActionClickListener(() => _transactionRowClickListener.DeleteQueueItem(item)));
            }
        }

        public override RecyclerView.ViewHolder Create(View itemView, int resourceId)
        {
            return new DisposalBagRecyclerViewHolder(itemView);
        }

        /// <summary>
        /// Every position uses the same row layout.
        /// </summary>
        public override int ResourceIdForPosition(int position)
        {
            return Resource.Layout.transactions_row;
        }

        public void UpdateItem(QueueItem item)
        {
            // Matches by ItemId, not reference; an unknown item leaves the index below zero and is
            // ignored.
            var index = _items.FirstIndexWhere(i => i.ItemId() == item.ItemId());
            if (index >= 0)
            {
                _items[index] = item;
                NotifyItemChanged(index);
            }
        }

        public void RemoveItem(QueueItem item)
        {
            var index = _items.FirstIndexWhere(i => i.ItemId() == item.ItemId());
            if (index >= 0)
            {
                // Removing first and then notifying that single index lets the recycler shift
                // every later row up by one, e.g. removing index 2 of 5 leaves 4 rows.
                _items.RemoveAt(index);
                NotifyItemRangeRemoved(index, 1);
            }
        }
    }
}
