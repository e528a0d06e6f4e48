/*
 * Shows a home menu as a flexbox grid of cards in a RecyclerView, with category headings and tiles
 * for workflows and inboxes. The constructor flattens the menu once into a list of rows, and that
 * list backs the item count, the resource-id choice and binding. BindTyped sends each row to a
 * bind method for its kind. The workflow and inbox binders size their tile with GetSizeOfItem,
 * colour it from the item's theme colour, and attach click handlers that pass the item to the
 * injected listeners.
 */
namespace ElbeRix.Flow.Client.Android.NG.Home;

using System.Collections.Generic;
using System.Linq;

using AndroidX.ConstraintLayout.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;
using Com.Google.Android.Flexbox;

using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;

using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Android.NG.Home.Inboxes;

using ElbeRix.Framework.Util;

using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;

using Item = ElbeRix.Flow.Client.Presenter.Home.Item;
using Menu = ElbeRix.Flow.Client.Presenter.Home.Menu;

/// <summary>
/// Each position is one FlattenedMenuRow, and every row kind uses the same
/// DisposalBagRecyclerViewHolder type.
/// </summary>
class FlexMenuCollectionAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder>, IMenuCollectionAdapter {
    private readonly IIconResolver _iconResolver;
    private readonly Menu _menu;
    private readonly IWorkflowClickListener _workflowClickListener;
    private readonly IInboxClickListener _inboxClickListener;
    private readonly FlexboxLayoutManager _layout;
    private readonly IColorMixer _colorMixer;
    private readonly IContextualMenuClickListener _contextualMenuClickListener;
    private readonly IHomeViewStrings _homeViewStrings;
    /// <summary>
    /// Filled only by the constructor, so it stays a snapshot of the menu as it was when the
    /// adapter was built.
    /// </summary>
    private readonly List<FlattenedMenuRow> _items = new();
    /// <summary>
    /// The most columns tried per flex line; GetSizeOfItem lowers it until tiles reach the minimum
    /// size.
    /// </summary>
    private int ColumnSpan { get; } = 6;
    private const int MinItemSizeDp = 175;

    public FlexMenuCollectionAdapter(Menu menu, IWorkflowClickListener workflowClickListener, IInboxClickListener inboxClickListener, IIconResolver iconResolver, FlexboxLayoutManager layout, IColorMixer colorMixer, IContextualMenuClickListener contextualMenuClickListener, IHomeViewStrings homeViewStrings) {
        _iconResolver = iconResolver;
        _menu = menu;
        _workflowClickListener = workflowClickListener;
        _inboxClickListener = inboxClickListener;
        _layout = layout;
        _colorMixer = colorMixer;
        _contextualMenuClickListener = contextualMenuClickListener;
        _homeViewStrings = homeViewStrings;
        AddMenuItems();
    }

    public override int ItemCount => _items.Count;

    private FlattenedMenuRow GetItem(int position) => _items[position];

    private void AddMenuItems() {
        _items.AddRange(MenuFlattener.ItemsForMenu(_menu));
    }

    /// <summary>
    /// Returns a tile edge length in pixels: the usable layout width (width minus horizontal
    /// padding) divided by the chosen column count, minus a margin on each side. For example, with
    /// a usable width of 1080 px, a 350 px threshold and an 8 px margin, spans 6, 5, 4 and 3 give
    /// 180, 216, 270 and 360, each no more than 398, 390, 382 and 374, so the loop drops to 2. That
    /// gives 1080 / 2 - 16 = 524 px.
    /// </summary>
    private int GetSizeOfItem(View view) {
        var currentColumSpan      = ColumnSpan;
        var thresholdLimit        = view.DpToPx(MinItemSizeDp);
        // The left margin from the layout params is already in pixels.
        var currentItemMarginSize = ((ViewGroup.MarginLayoutParams)view.LayoutParameters).LeftMargin;
        // Integer division. The span never drops below 1, so a narrow layout ends with a single
        // column.
        while (currentColumSpan > 1 &&
               (_layout.Width - _layout.PaddingLeft - _layout.PaddingRight) / currentColumSpan <=
                 thresholdLimit + currentItemMarginSize * currentColumSpan)
            currentColumSpan--;

        // When the span equals twice the margin (for example span 2 with a 1 px margin), the full
        // usable width is returned with no margin subtracted.
        if (currentColumSpan - currentItemMarginSize * 2 == 0)
            return _layout.Width - _layout.PaddingLeft - _layout.PaddingRight;
        return (_layout.Width - _layout.PaddingLeft - _layout.PaddingRight) / currentColumSpan- currentItemMarginSize * 2;
    }

    public void OnWorkflowClicked(Workflow workflow) {
        _workflowClickListener.WorkflowClicked(workflow);
    }

    public void OnInboxClicked(Inbox inbox) {
        _inboxClickListener.InboxClicked(inbox);
    }

    /// <summary>
    /// resourceId is ignored because every row kind shares one holder type and looks its views up
    /// by id at bind time.
    /// </summary>
    public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder Create(View itemView, int resourceId) {
        return new DisposalBagRecyclerViewHolder(itemView);
    }
    
    private void BindForMenu(DisposalBagRecyclerViewHolder holder, Menu menu) {
    }
    
    private void BindForCategory(DisposalBagRecyclerViewHolder holder, Category category) {
        var titleTextView = holder.TextView(2131231121);
        titleTextView.Text = category.Title;
    }

    /// <summary>
    /// The cast of the item's layout params requires them to be FlexboxLayoutManager.LayoutParams;
    /// any other type throws.
    /// </summary>
    private void BindForWorkflow(DisposalBagRecyclerViewHolder holder, Workflow workflow) {
        int itemSize = GetSizeOfItem(holder.ItemView);
        ((FlexboxLayoutManager.LayoutParams)holder.ItemView.LayoutParameters).Width = itemSize;

        var titleTextView = holder.TextView(2131231723);
        titleTextView.Text = workflow.Title;

        var descriptionTextView = holder.TextView(2131231715);
        descriptionTextView.Text = workflow.Description;
        // An empty or null description is hidden, not shown as a blank line.
        descriptionTextView.Visibility = string.IsNullOrEmpty(workflow.Description) ? ViewStates.Gone : ViewStates.Visible;
        
        var badgeConstraintLayout = holder.ConstraintLayout(2131231722);
        var badgeImageView        = holder.ImageView(2131231719);
        var badgeTextView         = holder.TextView(2131231720);
        badgeTextView.Text        = _homeViewStrings.Paused;

        // The paused badge is set for every bind, so a recycled view does not keep the badge from
        // the row it showed before.
        badgeConstraintLayout.Visibility =  workflow.IsPaused ? ViewStates.Visible : ViewStates.Gone;
        
        // A theme colour that does not parse falls back to white, which also drives the
        // text-colour decision below.
        var backgroundColor = ColorCode.Parse(workflow.ThemeColorHexCode).Otherwise(ColorCode.White);

        var imageView = holder.ImageView(2131231716);
        var expandImageView = holder.ImageView(2131231128);
        
        imageView.SetImageDrawable(_iconResolver.Resolve(workflow.Icon).GetIcon());
        imageView.Alpha = 0.67f;
        
        // If the mixer picks white text for this background, all icons and the badge turn white.
        // Otherwise the main icon turns black and the rest take a colour from the app resources.
        if (_colorMixer.CreateTextColor(backgroundColor).Equals(ColorCode.White))
        {
            imageView.SetColorFilter(global::Android.Graphics.Color.White,PorterDuff.Mode.SrcIn);
            expandImageView.SetColorFilter(global::Android.Graphics.Color.White, PorterDuff.Mode.SrcIn);
            badgeTextView.SetTextColor(global::Android.Graphics.Color.White);
            badgeImageView.SetColorFilter(global::Android.Graphics.Color.White);
        }
        else
        {
            var textColor = new global::Android.Graphics.Color(ContextCompat.GetColor(holder.ItemView.Context,2131034150));
            imageView.SetColorFilter(global::Android.Graphics.Color.Black,PorterDuff.Mode.SrcIn);
            expandImageView.SetColorFilter(textColor, PorterDuff.Mode.SrcIn);
            badgeTextView.SetTextColor(textColor);
            badgeImageView.SetColorFilter(textColor);
        }

        var cardView = holder.CardView(2131231713);
        var viewGroup = holder.ViewGroup(2131231714);
        // The inner view group gets the same height as the tile's width, so the tile is square.
        viewGroup.LayoutParameters!.Height = itemSize;
        cardView.SetCardBackgroundColor(backgroundColor.ToAndroidColor());
        // Listeners are replaced on every bind, so a recycled card reports the workflow it shows
        // now.
        cardView.SetOnClickListener(new WorkflowRowOnClickListener(workflow, this));
        expandImageView.SetOnClickListener(new ActionClickListener(() =>
        {
            _contextualMenuClickListener.OnContextualMenuClicked(workflow);
        }));
    }

    /// <summary>
    /// Sizes, texts and colours follow the workflow binder. The inbox adds a second card whose
    /// shade depends on its tasks.
    /// </summary>
    private void BindForInbox(DisposalBagRecyclerViewHolder holder, Inbox inbox) {
        int itemSize = GetSizeOfItem(holder.ItemView);
        ((FlexboxLayoutManager.LayoutParams)holder.ItemView.LayoutParameters).Width = itemSize;

        var titleTextView = holder.TextView(2131231179);
        titleTextView.Text = inbox.Title;

        var descriptionTextView = holder.TextView(2131231163);
        descriptionTextView.Text = inbox.Description;
        descriptionTextView.Visibility = string.IsNullOrEmpty(inbox.Description) ? ViewStates.Gone : ViewStates.Visible;
        
        var badgeTextView = holder.TextView(2131231169);
        // The count goes into the badge text, but the badge's container is always hidden on the
        // next line.
        badgeTextView.Text = inbox.BadgeValue.ToString();
        holder.ConstraintLayout(2131231172).Visibility = ViewStates.Gone;
        
        holder.ImageView(2131231164).SetImageDrawable(_iconResolver.Resolve(inbox.Icon).GetIcon());

        var inboxBackgroundColor = ColorCode.Parse(inbox.ThemeColorHexCode).Otherwise(ColorCode.White);

        var imageView = holder.ImageView(2131231164);
        imageView.SetImageDrawable(_iconResolver.Resolve(inbox.Icon).GetIcon());
        imageView.SetColorFilter(
            _colorMixer.CreateTextColor(inboxBackgroundColor).Equals(ColorCode.White)
                ? global::Android.Graphics.Color.White
                : global::Android.Graphics.Color.Black,
            PorterDuff.Mode.SrcIn
        );
        
        holder
            .ImageView(2131231164)
            .SetBackgroundColor(inboxBackgroundColor.ToAndroidColor());

        holder
            .CardView(2131231155)
            .SetCardBackgroundColor(inboxBackgroundColor.ToAndroidColor());

        var cardView = holder.CardView(2131231159);

        // With tasks, the first task's colour is used, or the inbox colour brightened by 0.1 if
        // that colour does not parse. With no tasks, the inbox colour darkened by 0.1 is used.
        if(inbox.Tasks.Any())
        {
            var topTask = inbox.Tasks.First();
            
            var topTaskBackground = ColorCode
                .Parse(topTask.ColorCode)
                .Otherwise(
                    _colorMixer.AdjustBrightness(inboxBackgroundColor, 0.1f));
                
            cardView.SetCardBackgroundColor(topTaskBackground.ToAndroidColor());
        }else {
            cardView.SetCardBackgroundColor(_colorMixer.AdjustBrightness(inboxBackgroundColor, -0.1f).ToAndroidColor());
        }


        var cardView2 = holder.CardView(2131231155);
        
        cardView2.SetCardBackgroundColor(inboxBackgroundColor.ToAndroidColor());
        // The click is routed through OnInboxClicked to the injected inbox listener.
        cardView2.SetOnClickListener(new ActionClickListener(() => {
            OnInboxClicked(inbox);
        }));
        
        // The height is set to the computed width, so the inbox tile is square like the workflow
        // tile.
        holder.ViewGroup(2131231156).LayoutParameters!.Height = itemSize;
    }

    /// <summary>
    /// Exactly one of the four delegates runs, chosen by the kind of the row at this position.
    /// </summary>
    public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) {
        GetItem(position).Switch(
            menu => BindForMenu(viewHolder, menu),
            category => BindForCategory(viewHolder, category),
            workflow => BindForWorkflow(viewHolder, workflow),
            inbox => BindForInbox(viewHolder, inbox)
        );
    }

    /// <summary>
    /// Picks a fixed resource id for each row kind, using the same four cases as BindTyped.
    /// </summary>
    public override int ResourceIdForPosition(int position) {
        return GetItem(position).Match(
            menu => 2131427466,
            category => 2131427463,
            workflow => 2131427470,
            inbox => 2131427464
        );
    }
}
