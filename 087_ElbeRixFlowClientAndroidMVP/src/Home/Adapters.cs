/*
 * Shows a home screen's menus in two ways. MenuCollectionAdapter flattens a MenuCollection into
 * rows (menu headers, categories, workflows, inboxes), using each menu's stored expanded state. It
 * picks a layout per row and binds it. On a tap it saves the new expanded state, rebuilds the rows
 * and tells the RecyclerView which range changed. TabletMenuPagerAdapter instead builds one pager
 * page per menu, each with a flexbox RecyclerView fed by a FlexMenuCollectionAdapter for that
 * menu. Both adapters can turn a workflow identity into a position, a row index or a page index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Com.Google.Android.Flexbox;
using ElbeRix.Flow.Client.Android.MVP.Home.Inboxes;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using static Android.Views.View;
using static Android.Widget.AbsListView;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    using DisposalBagRecyclerViewHolder = Shared.Util.Recycler.DisposalBagRecyclerViewHolder;
    using GridLayoutRecyclerViewAdapter = Shared.Util.Recycler.GridLayoutRecyclerViewAdapter<Shared.Util.Recycler.DisposalBagRecyclerViewHolder>;
    using Menu = ElbeRix.Flow.Client.Presenter.Home.Menu;

    /// <summary>
    /// A grid adapter over the flattened menu rows; a row's position is its index in _items, and
    /// _items is rebuilt whenever a menu's expanded state changes.
    /// </summary>
    class MenuCollectionAdapter : GridLayoutRecyclerViewAdapter, IMenuCollectionAdapter
    {
        readonly IIconResolver _iconResolver;
        readonly IMenuDisclosureState _menuState;
        readonly MenuCollection _menuCollection;
        readonly IWorkflowClickListener _workflowClickListener;
        readonly IInboxClickListener _inboxClickListener;
        readonly IColorMixer _colorMixer;
        /// <summary>
        /// Changed by SetDisplayMode without any change notification, so rows already on screen
        /// keep their layout until they are bound again.
        /// </summary>
        HomeViewDisplayMode _displayMode;
        /// <summary>
        /// Published before every toggle, by both a short and a long press on a menu header.
        /// </summary>
        readonly IPublisher _menuToggled;
        readonly IHomeViewStrings _homeViewStrings;

        readonly List<FlattenedMenuRow> _items = new List<FlattenedMenuRow>();

        public MenuCollectionAdapter(
            MenuCollection menuCollection,
            IMenuDisclosureState disclosureStateContainer,
            IWorkflowClickListener workflowClickListener,
            IInboxClickListener inboxClickListener,
            IIconResolver iconResolver,
            IColorMixer colorMixer,
            HomeViewDisplayMode displayMode,
            IPublisher menuToggled,
            IHomeViewStrings homeViewStrings)
        {
            _iconResolver = iconResolver;
            _menuCollection = menuCollection;
            _menuState = disclosureStateContainer;
            _workflowClickListener = workflowClickListener;
            _inboxClickListener = inboxClickListener;
            _colorMixer = colorMixer;
            _displayMode = displayMode;
            _menuToggled = menuToggled;
            _homeViewStrings = homeViewStrings;

            // The rows are built here so that ItemCount and the bind methods work before the first
            // layout pass.
            RefreshItems();
        }

        /// <summary>
        /// A menu with no stored state counts as collapsed.
        /// </summary>
        bool IsMenuExpanded(Menu menu) => _menuState.IsMenuExpanded(menu.MenuId).Otherwise(false);

        /// <summary>
        /// Replaces the whole list, so callers must read any old count or index they need for
        /// notifications before calling this.
        /// </summary>
        void RefreshItems()
        {
            _items.Clear();
            _items.AddRange(MenuFlattener.Flatten(_menuCollection, IsMenuExpanded));
        }

        /// <summary>
        /// Menu and category headers span the full grid width, while workflow and inbox rows take
        /// one cell each.
        /// </summary>
        public override bool IsFullWidth(int position)
        {
            var item = _items[position];

            return item.IsMenu || item.IsCategory;
        }

        public override int ItemCount => _items.Count;

        public FlattenedMenuRow GetItem(int position) => _items[position];

        /// <summary>
        /// Example: with rows [Menu A, W1, W2, Menu B], position 2 is last because the next row is
        /// a menu header, and position 3 is last because it ends the list. Position 1 is not last.
        /// A category row that follows does not count as an end.
        /// </summary>
        bool IsLastItem(int position) => position + 1 >= _items.Count || GetItem(position + 1).IsMenu;

        internal void OnMenuClicked(Menu menu)
        {
            _menuToggled.Publish();

            if (IsMenuExpanded(menu))
                CollapseMenu(menu);
            else
                ExpandMenu(menu);
        }

        /// <summary>
        /// The pressed menu's own state picks the action for every menu: if it is expanded, all
        /// menus collapse; otherwise all expand.
        /// </summary>
        internal void OnMenuLongClicked(Menu menu)
        {
            _menuToggled.Publish();

            if (IsMenuExpanded(menu))
                CollapseAllMenus();
            else
                ExpandAllMenus();
        }

        public override void SetDisplayMode(HomeViewDisplayMode displayMode)
        {
            _displayMode = displayMode;
        }

        public void OnInboxClicked(Inbox inbox)
        {
            _inboxClickListener.InboxClicked(inbox);
        }

        public void OnWorkflowClicked(Workflow workflow)
        {
            _workflowClickListener.WorkflowClicked(workflow);
        }

        void CollapseAllMenus() => SetAllMenusExpanded(false);
        void ExpandAllMenus() => SetAllMenusExpanded(true);

        void SetAllMenusExpanded(bool expanded)
        {
            // The old count is taken before the rebuild because the notification replaces the old
            // range with the new one.
            var previousCount = _items.Count;
            // The ids are read from the current rows and all of them are written before
            // RefreshItems clears the list. The list is therefore never changed while it is being
            // enumerated.
            AllMenuIds().ForEach(id => _menuState.SetMenuExpanded(id, expanded));

            RefreshItems();
            NotifyItemRangeReplaced(0, previousCount, _items.Count);
        }

        IEnumerable<MenuId> AllMenuIds() => _items.Choose(item => item.Menu).Select(menu => menu.MenuId);

        void CollapseMenu(Menu menu)
        {
            _menuState.SetMenuExpanded(menu.MenuId, false);

            // The header's index comes from the list as it was before the rebuild. It serves both
            // as the changed row and as one before the start of the removed range.
            var index = _items.FirstIndexWhere(r => r.IsEqual(menu));

            // The range length comes from the menu's own items, not from comparing the two lists,
            // so it must equal the number of child rows the flattener emits for that menu.
            // Example: a header at index 3 with 4 child rows changes row 3 and removes rows 4 to
            // 7.
            var numChildrenCount = MenuFlattener.ItemsForMenu(menu).Count();

            RefreshItems();

            // Rebinding the header flips its arrow icon.
            NotifyItemChanged(index);
            NotifyItemRangeRemoved(index + 1, numChildrenCount);
        }

        void ExpandMenu(Menu menu)
        {
            _menuState.SetMenuExpanded(menu.MenuId, true);

            var index = _items.FirstIndexWhere(r => r.IsEqual(menu));

            var numChildrenCount = MenuFlattener.ItemsForMenu(menu).Count();

            RefreshItems();

            NotifyItemChanged(index);
            // Mirrors CollapseMenu: the children are inserted right after the header, counted the
            // same way.
            NotifyItemRangeInserted(index + 1, numChildrenCount);
        }

        void BindForMenu(DisposalBagRecyclerViewHolder holder, Menu menu)
        {
            var menuExpanded = IsMenuExpanded(menu);
            // An up arrow marks an expanded menu and a down arrow a collapsed one.
            holder.ImageView(Resource.Id.menuExpanderToggle)
                .SetImageResource(menuExpanded
                ? Resource.Drawable.ic_vector_keyboard_arrow_up
                : Resource.Drawable.ic_vector_keyboard_arrow_down);

            holder.TextView(Resource.Id.menuTitleText).Text = menu.Title;

            // A single listener object is registered for both the click and the long click.
            var menuRowOnClickListener = new MenuRowOnClickListener(menu, this);
            holder.ItemView.SetOnClickListener(menuRowOnClickListener);
            holder.ItemView.SetOnLongClickListener(menuRowOnClickListener);
        }

        void BindForCategory(DisposalBagRecyclerViewHolder holder, Category category)
        {
            holder.TextView(Resource.Id.homeCategoryText).Text = category.Title;
        }

        void BindForWorkflow(DisposalBagRecyclerViewHolder holder, Workflow workflow, int position)
        {
            holder.TextView(Resource.Id.entrancePointViewLargeText).Text = workflow.Title;
            var smallText = holder.TextView(Resource.Id.entrancePointViewSmallText);
            smallText.Text = workflow.Description;
            // An empty description hides the second text line instead of leaving a blank gap.
            smallText.Visibility = smallText.Text.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
            holder.Chip(Resource.Id.itemPaused).Visibility = workflow.IsPaused ? ViewStates.Visible : ViewStates.Gone;
            holder.Chip(Resource.Id.itemPaused).Text = _homeViewStrings.Paused;

            // A theme colour that does not parse falls back to white.
            var color = ColorCode.Parse(workflow.ThemeColorHexCode).Otherwise(ColorCode.White);
            var imageView = holder.ImageView(Resource.Id.entrancePointIcon);
            imageView.SetImageDrawable(_iconResolver.Resolve(workflow.Icon).GetIcon());
            // The icon is tinted white or black to match the text colour the mixer picks for this
            // background. SrcIn keeps the icon's shape and replaces its colour.
            imageView.SetColorFilter(
                _colorMixer.CreateTextColor(color).Equals(ColorCode.White)
                ? global::Android.Graphics.Color.White
                : global::Android.Graphics.Color.Black,
                global::Android.Graphics.PorterDuff.Mode.SrcIn);

            holder.ImageView(Resource.Id.entrancePointIcon).SetBackgroundColor(color.ToAndroidColor());

            holder.ItemView.SetOnClickListener(new WorkflowRowOnClickListener(workflow, this));

            var lineSpacer = holder.View<View>(Resource.Id.workflowLineSpacer);
            lineSpacer.Visibility = IsLastItem(position) ? ViewStates.Gone : ViewStates.Visible;
        }

        void BindForInbox(DisposalBagRecyclerViewHolder holder, Inbox inbox, int position)
        {
            holder.TextView(Resource.Id.entrancePointViewLargeText).Text = inbox.Title;
            var smallText = holder.TextView(Resource.Id.entrancePointViewSmallText);
            smallText.Text = inbox.Description;
            smallText.Visibility = smallText.Text.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
            // Inbox rows always hide the paused chip.
            holder.Chip(Resource.Id.itemPaused).Visibility = ViewStates.Gone;
            holder.ImageView(Resource.Id.entrancePointIcon).SetImageDrawable(_iconResolver.Resolve(inbox.Icon).GetIcon());
            // The badge shows the raw number, including zero.
            holder.TextView(Resource.Id.inboxItemAmount).Text = inbox.BadgeValue.ToString();
            
            var color = ColorCode.Parse(inbox.ThemeColorHexCode).Otherwise(ColorCode.White);
            var imageView = holder.ImageView(Resource.Id.entrancePointIcon);
            var cardView = holder.MaterialCardView(Resource.Id.inboxCardUnderneath);

            // Unlike workflows, the filter is set only for dark colors. On light colors any filter
            // left on a recycled view is cleared.
            if (_colorMixer.CreateTextColor(color).Equals(ColorCode.White))
                imageView.SetColorFilter(
                    global::Android.Graphics.Color.White,
                    global::Android.Graphics.PorterDuff.Mode.SrcIn);
            else
                imageView.ClearColorFilter();

            imageView.SetBackgroundColor(color.ToAndroidColor());

            // The card under the inbox is the theme colour with its brightness lowered by 0.1. The
            // cast fits the int overload of SetCardBackgroundColor.
            cardView.SetCardBackgroundColor(
                (int)_colorMixer.AdjustBrightness(color, -0.1f).ToAndroidColor());
            
            // The click is routed through OnInboxClicked to the inbox listener.
            holder.ItemView.SetOnClickListener(new Shared.Listeners.ActionClickListener(() => OnInboxClicked(inbox)));

            var lineSpacer = holder.View<View>(Resource.Id.inboxLineSpacer);
            lineSpacer.Visibility = IsLastItem(position) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Every layout uses the same holder type, so resourceId is not needed here.
        /// </summary>
        public override RecyclerView.ViewHolder Create(View itemView, int resourceId) => new DisposalBagRecyclerViewHolder(itemView);

        public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) => GetItem(position).Switch(
            menu => BindForMenu(viewHolder, menu),
            category => BindForCategory(viewHolder, category),
            workflow => BindForWorkflow(viewHolder, workflow, position),
            inbox => BindForInbox(viewHolder, inbox, position));

        /// <summary>
        /// The layout resource id also serves as the view type. Workflows switch between grid and
        /// list layouts by display mode, and all other row kinds have a single layout each.
        /// </summary>
        public override int ResourceIdForPosition(int position) => GetItem(position).Match(
            menu => Resource.Layout.Item_Home_MenuHeader,
            category => Resource.Layout.Item_Home_GroupHeader,
            workflow => _displayMode == HomeViewDisplayMode.Grid ? Resource.Layout.Item_Home_Workflow_Grid : Resource.Layout.Item_Home_Workflow,
            inbox => Resource.Layout.Item_Home_Inbox);

        /// <summary>
        /// Only workflow rows in list mode can be swiped.
        /// </summary>
        public bool IsItemSwipeable(int pos) => GetItem(pos).Match(
            menu => false,
            category => false,
            workflow => _displayMode != HomeViewDisplayMode.Grid,
            inbox => false);

        public IMaybe<int> GetWorkflowPosition(Guid workflowIdentity)
        {
            // Rows that are not workflows never match. IndexOf then turns the first matching row
            // back into its position, and the result is none when no row holds that workflow.
            var flattenedItemWithWorkflow = _items.FirstOrNone(i => i.Workflow.SelectOrFalse(w => w.Identity == workflowIdentity));
            return flattenedItemWithWorkflow.Select(i => _items.IndexOf(i));
        }
    }
    
    /// <summary>
    /// One pager page per menu; each page's view is built on demand in InstantiateItem and removed
    /// in DestroyItem.
    /// </summary>
    public class TabletMenuPagerAdapter : AndroidX.ViewPager.Widget.PagerAdapter
    {
        readonly HomeViewTabletFragment _homeView;
        readonly MenuCollection _menuCollection;
        readonly IIconResolver _iconResolver;
        readonly IHomeViewStrings _homeViewStrings;

        public TabletMenuPagerAdapter(HomeViewTabletFragment homeViewTabletFragment, MenuCollection menuCollection, IIconResolver iconResolver, IHomeViewStrings homeViewStrings)
        {
            _homeView = homeViewTabletFragment;
            _menuCollection = menuCollection;
            _iconResolver = iconResolver;
            _homeViewStrings = homeViewStrings;
        }

        /// <summary>
        /// Enumerates the menus on each call; page indexes follow their order.
        /// </summary>
        public override int Count => _menuCollection.Menus.Count();
        /// <summary>
        /// The page object returned by InstantiateItem is the view itself, so a plain reference
        /// comparison is enough.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) => new Java.Lang.String(_menuCollection.Menus.ElementAt(position).Title);
        
        public IMaybe<int> PageOfWorkflow(Guid workflowIdentity)
        {
            // Only a menu's uncategorized items are searched, so a workflow placed under a
            // category gives no page. An inbox never matches.
            return _menuCollection.Menus.FirstIndexOrNone(m => m.UncategorizedItems.Any(u => u.Match(
                w => w.Identity == workflowIdentity,
                i => false)));
        }

        public IMaybe<int> PageOfMenu(MenuId menuId)
        {
            return _menuCollection.Menus.FirstIndexOrNone(m => m.MenuId.Equals(menuId));
        }

        public IMaybe<MenuId> MenuOfPage(int page)
        {
            // An out-of-range page gives none instead of letting ElementAt throw. Example: with 3
            // menus, pages 3 and -1 both give none.
            return page >= Count || page < 0 ? Actually
                .No<MenuId>() : _menuCollection.Menus.ElementAt(page).MenuId.ToSome();
        }

        /// <summary>
        /// Undoes the AddView done in InstantiateItem.
        /// </summary>
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => container.RemoveView((View)@object);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var layoutInflater = LayoutInflater.From(container.Context);

            // The layout is inflated without attaching it, and is added to the container only once
            // its adapter is set.
            var view = layoutInflater.Inflate(Resource.Layout.Item_Home_Tablet_MenuRecycler, container, false);
            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.tabletHomeRecyclerView);

            // Items flow in rows from the start edge, wrap onto new lines, and align to the top of
            // each line.
            var flexboxLayoutManager = new FlexboxLayoutManager(container.Context)
            {
                FlexDirection = Com.Google.Android.Flexbox.FlexDirection.Row,
                AlignItems = Com.Google.Android.Flexbox.AlignItems.FlexStart,
                FlexWrap = Com.Google.Android.Flexbox.FlexWrap.Wrap
            };

            recyclerView.SetLayoutManager(flexboxLayoutManager);
            recyclerView.VerticalScrollBarEnabled = false;

            // The tablet fragment fills three of the adapter's roles, and each page gets its own
            // ColorMixer.
            var adapter = new FlexMenuCollectionAdapter(
                _menuCollection.Menus.ElementAt(position),
                _homeView,
                _homeView,
                _iconResolver,
                flexboxLayoutManager,
                new ColorMixer(),
                _homeView,
                _homeViewStrings);

            recyclerView.SetAdapter(adapter.ToRealAdapter());

            container.AddView(view);
            return view;
        }
    }
}
