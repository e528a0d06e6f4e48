/*
 * Binds contextual menu rows for a RecyclerView. Every position uses the same item layout and a
 * DisposalBagRecyclerViewHolder. Each bind derives the row's icon and tint from the item type and
 * sets the text. A click runs three steps in order: it tells the sheet to hide, it forwards Run,
 * Restart or Stop to the presenter, and it calls the close action.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Shared;
using AndroidColor = Android.Graphics.Color;

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    public class ContextualMenuViewAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder>
    {
        private readonly IReadOnlyList<ContextualMenuItem> _menuItems;
        private readonly System.Action _itemClicked;
        private readonly System.Action _closeAction;
        private readonly IContextualMenuPresenter _presenter;
        private readonly ILoadMask _progressOverlay;

        public ContextualMenuViewAdapter(
            IReadOnlyList<ContextualMenuItem> menuItems,
            System.Action itemClicked,
            System.Action closeAction,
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
        /// The row count follows the list passed to the constructor, so an empty list shows an
        /// empty sheet.
        /// </summary>
        public override int ItemCount => _menuItems.Count;

        public override void BindTyped(
            DisposalBagRecyclerViewHolder viewHolder,
            int position)
        {
            var item = _menuItems[position];

            var iconId = ResourceIdForIcon(item.ItemType);
            var color = ColorForItem(item.ItemType, viewHolder.ItemView.Context);

            var image = viewHolder.ImageView(Resource.Id.contextIconView);
            image.SetImageDrawable(ContextCompat.GetDrawable(viewHolder.ItemView.Context, iconId));
            // SrcIn draws the tint only where the icon has pixels, so the icon keeps its shape but
            // takes the item colour.
            image.SetColorFilter(color, PorterDuff.Mode.SrcIn);

            var text = viewHolder.TextView(Resource.Id.contextText);
            text.Text = item.ItemText;

            // Setting the listener on every bind replaces the one from a reused holder, so a click
            // always acts on the item now bound. For example, a row bound to Stop shows the pause
            // icon in the error colour and sends Stop when clicked.
            viewHolder.ItemView.SetOnClickListener(new ActionClickListener(async () =>
            {
                _itemClicked();
                await ContextualItemClicked(item.ItemType);
                // The close action runs only after the awaited item handling completes.
                _closeAction();
            }));
        }

        /// <summary>
        /// Any type other than Run, Restart or Stop gets the cancel icon.
        /// </summary>
        private int ResourceIdForIcon(ContextualMenuItemType type)
        {
            return type switch
            {
                ContextualMenuItemType.Run => Resource.Drawable.play,
                ContextualMenuItemType.Restart => Resource.Drawable.retry,
                ContextualMenuItemType.Stop => Resource.Drawable.pause,
                _ => Resource.Drawable.cancel
            };
        }

        private Task ContextualItemClicked(ContextualMenuItemType type)
        {
            // The presenter takes every item through one command that names the item.
            if (type is ContextualMenuItemType.Run or ContextualMenuItemType.Restart or ContextualMenuItemType.Stop)
            {
                _presenter.OnItemClicked.Start(type);
            }

            // Returns an already completed task, so the await in the click handler continues at
            // once.
            return Task.CompletedTask;
        }

        private AndroidColor ColorForItem(ContextualMenuItemType type, global::Android.Content.Context context)
        {
            // Stop is tinted with the theme's error colour; every other type is black.
            return type == ContextualMenuItemType.Stop
                ? ContextCompat.GetColor(context, Resource.Color.error).ToAndroidColor()
                : AndroidColor.Black;
        }

        /// <summary>
        /// The same holder type is used whatever resourceId is passed.
        /// </summary>
        public override RecyclerView.ViewHolder Create(View itemView, int resourceId)
        {
            return new DisposalBagRecyclerViewHolder(itemView);
        }

        public override int ResourceIdForPosition(int position)
        {
            return Resource.Layout.contextual_menu_item;
        }
    }
}
