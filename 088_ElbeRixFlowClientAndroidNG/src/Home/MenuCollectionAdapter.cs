/*
 * Shows a menu collection in a grid RecyclerView as one flat list of menu, category, workflow and
 * inbox rows, where a menu's children appear only while its disclosure state marks it expanded.
 * Whenever expansion changes, the flat list is rebuilt from the collection through the flattener,
 * and the adapter posts the matching change, insert, remove or range-replace notices. Menu rows
 * take taps and long presses through a listener that calls back into the adapter, which publishes
 * a toggle event and then opens or closes one menu or every listed menu. Workflow and inbox taps
 * go straight to their click listeners. Layout, span width and swipe permission are chosen per row
 * kind, and the workflow layout and swipe rule also depend on the display mode.
 */
using System.Linq;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Card;
using ElbeRix.Flow.Client.Android.NG.Home.Inboxes;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Communication;
using ElbeRix.Framework.Util;
using AndroidApp = global::Android.App.Application;
using AndroidWidget = global::Android.Widget;
using View = global::Android.Views.View;
using ViewStates = global::Android.Views.ViewStates;
using R = ElbeRix.Flow.Client.Android.NG.Resource.Id;
using RLayout = ElbeRix.Flow.Client.Android.NG.Resource.Layout;

namespace ElbeRix.Flow.Client.Android.NG.Home;

/// <summary>
/// The holder type is the disposal-bag holder, so BindTyped receives holders already typed and
/// every layout is served by that one holder class.
/// </summary>
internal class MenuCollectionAdapter
    : GridLayoutRecyclerViewAdapter<DisposalBagRecyclerViewHolder>, IMenuCollectionAdapter
{
    private readonly IIconResolver _iconResolver;
    private readonly IMenuDisclosureState _menuState;
    private readonly MenuCollection _menuCollection;
    private readonly IWorkflowClickListener _workflowClickListener;
    private readonly IInboxClickListener _inboxClickListener;
    private readonly IColorMixer _colorMixer;
    /// <summary>
    /// Not readonly because SetDisplayMode replaces it; it picks the workflow layout and decides
    /// whether workflow rows can be swiped.
    /// </summary>
    private HomeViewDisplayMode _displayMode;
    private readonly IPublisher _menuToggled;
    private readonly IHomeViewStrings _homeViewStrings;

    /// <summary>
    /// Rows as currently shown, indexed directly by adapter position; RefreshItems rebuilds it in
    /// place.
    /// </summary>
    private readonly List<FlattenedMenuRow> _items = [];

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
        // Filling the list here makes ItemCount correct before the RecyclerView first asks for it.
        RefreshItems();
    }

    private bool IsMenuExpanded(Menu menu)
        => _menuState.IsMenuExpanded(menu.MenuId).Otherwise(false);

    private void RefreshItems()
    {
        _items.Clear();
        _items.AddRange(MenuFlattener.Flatten(_menuCollection, IsMenuExpanded));
    }

    public override bool IsFullWidth(int position)
    {
        var item = _items[position];
        // Menu and category rows span the whole grid row; workflow and inbox rows take one cell.
        return item.IsMenu || item.IsCategory;
    }

    public override int ItemCount => _items.Count;

    public FlattenedMenuRow GetItem(int position) => _items[position];

    private bool IsLastItem(int position) =>
        position + 1 >= _items.Count || GetItem(position+1).IsMenu;

    internal void OnMenuClicked(Menu menu)
    {
        // The event is published before the state changes and before any notifications go out.
        _menuToggled.Publish();

        if (IsMenuExpanded(menu))
            CollapseMenu(menu);
        else
            ExpandMenu(menu);
    }

    internal void OnMenuLongClicked(Menu menu)
    {
        // A long press acts on all menus: if the pressed menu is open, every menu closes,
        // otherwise every menu opens.
        _menuToggled.Publish();

        if (IsMenuExpanded(menu))
            CollapseAllMenus();
        else
            ExpandAllMenus();
    }

    public override void SetDisplayMode(HomeViewDisplayMode displayMode)
        => _displayMode = displayMode;

    public void OnInboxClicked(Inbox inbox)
        => _inboxClickListener.InboxClicked(inbox);

    public void OnWorkflowClicked(Workflow workflow)
        => _workflowClickListener.WorkflowClicked(workflow);

    private void CollapseAllMenus()
    {
        SetAllMenusExpanded(false);
    }

    private void ExpandAllMenus()
    {
        SetAllMenusExpanded(true);
    }

    private void SetAllMenusExpanded(bool expanded)
    {
        // The old count must be taken before RefreshItems, because the replaced range is described
        // by its size before and after.
        var itemCount = _items.Count;

        // Ids come only from menu rows present in the flat list at this moment.
        AllMenuIds()
            .ForEach(id => _menuState.SetMenuExpanded(id, expanded));

        RefreshItems();
        // Many blocks can change at once, so the whole old range is reported as replaced by the
        // new rows.
        NotifyItemRangeReplaced(0, itemCount, _items.Count);

    }

    private IEnumerable<MenuId> AllMenuIds() =>
        _items
            .Choose(item => item.Menu.ToMaybe())
            .Select(menu => menu.MenuId);

    private void CollapseMenu(Menu menu)
    {
        _menuState.SetMenuExpanded(menu.MenuId, false);

        // The index is found before the refresh; collapsing removes rows only after the menu, so
        // the menu keeps this position.
        var index = _items.FirstIndexWhere(r => r.IsEqual(menu));

        // Children are counted from the menu itself, which gives the number of rows that disappear
        // below it.
        var numberOfChildren = MenuFlattener.ItemsForMenu(menu).Count();

        RefreshItems();
        NotifyItemChanged(index);
        // Example: a menu at index 3 with 4 children redraws row 3 so its arrow flips, then rows 4
        // to 7 are removed.
        NotifyItemRangeRemoved(index + 1, numberOfChildren);
    }

    private void ExpandMenu(Menu menu)
    {
        _menuState.SetMenuExpanded(menu.MenuId, true);

        // Expanding inserts rows only after the menu, so this index stays valid after the refresh.
        var index = _items.FirstIndexWhere(r => r.IsEqual(menu));

        var numberOfChildren = MenuFlattener.ItemsForMenu(menu).Count();

        RefreshItems();

        NotifyItemChanged(index);
        // Example: a menu at index 3 with 4 children gets new rows at 4 to 7, and rows after them
        // shift down by 4.
        NotifyItemRangeInserted(index + 1, numberOfChildren);
    }

    private void BindForMenu(DisposalBagRecyclerViewHolder holder, Menu menu)
    {
        var expanded = IsMenuExpanded(menu);

        // The arrow points up while the menu is open and down while it is closed.
        holder.ImageView(R.Arrow).SetImageResource(expanded
            ? Resource.Drawable.ic_keyboard_arrow_up
            : Resource.Drawable.ic_keyboard_arrow_down);

        holder.TextView(R.FunctionName).Text = menu.Title;
        // One listener object serves both the tap and the long press on this row.
        var listener = new MenuRowOnClickListener(menu, this);
        holder.ItemView.SetOnClickListener(listener);
        holder.ItemView.SetOnLongClickListener(listener);
    }

    private void BindForCategory(DisposalBagRecyclerViewHolder holder, Category category)
    {
        holder.TextView(R.Label).Text = category.Title;
    }

    private void BindForWorkflow(DisposalBagRecyclerViewHolder holder, Workflow workflow, int position)
    {
        holder.TextView(R.FunctionName).Text = workflow.Title;
        var description = holder.TextView(R.Description);
        description.Text = workflow.Description;
        // An empty description is hidden so the row does not keep a blank line.
        description.Visibility = description.Text.Length > 0 ? ViewStates.Visible : ViewStates.Gone;

        holder.Chip(R.PausedIndicator).Visibility = workflow.IsPaused ? ViewStates.Visible : ViewStates.Gone;
        holder.Chip(R.PausedIndicator).Text = _homeViewStrings.Paused;
        
        // A hex code that does not parse falls back to white.
        var color = ColorCode.Parse(workflow.ThemeColorHexCode).Otherwise(ColorCode.White);

        var icon = holder.ImageView(R.Icon);
        icon.SetImageDrawable(_iconResolver.Resolve(workflow.Icon).GetIcon());

        // The icon is tinted white or black, following whichever text color the mixer picks for
        // the theme color behind it.
        icon.SetColorFilter(_colorMixer.CreateTextColor(color).Equals(ColorCode.White) ? global::Android.Graphics.Color.White : global::Android.Graphics.Color.Black, global::Android.Graphics.PorterDuff.Mode.SrcIn);
        holder.ImageView(R.Icon).SetBackgroundColor(color.ToAndroidColor());

        holder.ItemView.SetOnClickListener(new WorkflowRowOnClickListener(workflow, this));
        // The divider is hidden under the last row of a menu's block.
        holder.GetView<View>(R.Divider).Visibility = IsLastItem(position) ? ViewStates.Gone : ViewStates.Visible;
    }

    private void BindForInbox(DisposalBagRecyclerViewHolder holder, Inbox inbox, int position)
    {
        holder.TextView(R.FunctionName).Text = inbox.Title;
        var description = holder.TextView(R.Description);
        description.Text = inbox.Description;
        description.Visibility = description.Text.Length > 0 ? ViewStates.Visible : ViewStates.Gone;

        // Inbox rows never show the paused chip.
        holder.Chip(R.PausedIndicator).Visibility = ViewStates.Gone;
        holder.ImageView(R.Icon).SetImageDrawable(_iconResolver.Resolve(inbox.Icon).GetIcon());
        // The badge shows the inbox's badge value as plain text.
        holder.TextView(R.InboxBadgeId).Text = inbox.BadgeValue.ToString();

        var color = ColorCode.Parse(inbox.ThemeColorHexCode).Otherwise(ColorCode.White);
        var iconView = holder.ImageView(R.Icon);
        var badgeView = holder.MaterialCardView(R.InboxBadgeCard);
        if (_colorMixer.CreateTextColor(color).Equals(ColorCode.White))
        {
            iconView.SetColorFilter(global::Android.Graphics.Color.White, global::Android.Graphics.PorterDuff.Mode.SrcIn);
        }
        else
        {
            iconView.SetColorFilter(global::Android.Graphics.Color.Black, global::Android.Graphics.PorterDuff.Mode.SrcIn);
        }
        iconView.SetBackgroundColor(color.ToAndroidColor());
        // The badge card uses the theme color with its brightness adjusted by -0.1 through the
        // mixer.
        badgeView.SetCardBackgroundColor(_colorMixer.AdjustBrightness(color, -0.1f).ToAndroidColor());

        holder.ItemView.SetOnClickListener(new ActionClickListener(() => OnInboxClicked(inbox)));
        holder.GetView<View>(R.InboxDivider).Visibility = IsLastItem(position) ? ViewStates.Gone : ViewStates.Visible;
    }

    public override RecyclerView.ViewHolder Create(global::Android.Views.View itemView, int resourceId)
        => new DisposalBagRecyclerViewHolder(itemView);

    public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position)
    {
        // The row kind selects the binder; only workflow and inbox binders take the position,
        // which they need for the divider.
        GetItem(position).Switch(menu => BindForMenu(viewHolder, menu),
            category => BindForCategory(viewHolder, category),
            workflow => BindForWorkflow(viewHolder, workflow, position),
            inbox => BindForInbox(viewHolder, inbox, position)
        );
    }

    public override int ResourceIdForPosition(int position)
        => GetItem(position).Match(_ => RLayout.hom_menu_row_ng,
            _ => RLayout.hom_category_row_ng,
            _ => _displayMode == HomeViewDisplayMode.MaximumSpace ? RLayout.hom_workflow_row_grid_ng : RLayout.hom_workflow_row_ng,
            _ => RLayout.hom_inbox_row_ng);

    public bool IsItemSwipeable(int pos)
        => GetItem(pos).Match(
            _ => false,
            _ => false,
            _ => _displayMode != HomeViewDisplayMode.MaximumSpace,
            _ => false);

    public IMaybe<int> GetWorkflowPosition(Guid workflowIdentity)
        => _items.FirstOrNone(i => i.Workflow.ToMaybe().SelectOrFalse(w => w.Identity == workflowIdentity))
            .Select(i => _items.IndexOf(i));

}

/// <summary>
/// A Java object, so Android can hold it as both tap and long-press listener; it hands both events
/// back to the adapter.
/// </summary>
internal class MenuRowOnClickListener(Menu menu, MenuCollectionAdapter adapter) : Java.Lang.Object, global::Android.Views.View.IOnClickListener, global::Android.Views.View.IOnLongClickListener
{
    private Menu Menu { get; } = menu;

    private MenuCollectionAdapter Adapter { get; } = adapter;

    public void OnClick(global::Android.Views.View v)
    {
        Adapter.OnMenuClicked(Menu);
    }

    public bool OnLongClick(global::Android.Views.View v)
    {
        Adapter.OnMenuLongClicked(Menu);
        // Returning true marks the long press as handled.
        return true;
    }
}
