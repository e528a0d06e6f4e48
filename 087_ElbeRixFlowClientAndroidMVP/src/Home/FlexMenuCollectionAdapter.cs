/*
 * Turns a menu into one flat list of rows when the adapter is built, then shows each row in the
 * layout for its kind: menu header, category header, workflow card or inbox card.
 * ResourceIdForPosition picks the layout and BindTyped fills it in. Both branch on the row kind in
 * the same order. Workflow and inbox cards are given the same width and height, taken from a
 * column count that fits the layout's width, so they form a grid of squares. Clicks on cards and
 * menu icons are passed on to the listeners given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Com.Google.Android.Flexbox;
using AndroidX.CardView.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Home.Inboxes;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System.ComponentModel;
using AndroidX.Core.Content;
using ElbeRix.Flow.Client.Android.MVP.Shared;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    /// <summary>
    /// Rows are kept in _items, which the constructor fills once, and positions index straight into
    /// it.
    /// </summary>
    class FlexMenuCollectionAdapter : RecyclerViewAdapter<DisposalBagRecyclerViewHolder>, IMenuCollectionAdapter
    {
        private readonly IIconResolver _iconResolver;
        private readonly Menu _menu;

        private readonly List<FlattenedMenuRow> _items = new List<FlattenedMenuRow>();
        private readonly IWorkflowClickListener _workflowClickListener;
        private readonly IInboxClickListener _inboxClickListener;
        private readonly FlexboxLayoutManager _layout;
        private readonly IColorMixer _colorMixer;
        private readonly IContextualMenuClickListener _contextualMenuClickListener;
        private readonly IHomeViewStrings _homeViewStrings;
        /// <summary>
        /// The largest number of columns to try. GetSizeOfItem lowers it from here.
        /// </summary>
        private int ColumnSpan { get; } = 6;
        /// <summary>
        /// The smallest card size in dp. GetSizeOfItem turns it into pixels for the view's display.
        /// </summary>
        private const int MinItemSizeDp = 175;
        /// <summary>
        /// The rows are loaded here, so ItemCount is already correct before the adapter is
        /// attached.
        /// </summary>
        public FlexMenuCollectionAdapter(Menu menu, IWorkflowClickListener workflowClickListener, IInboxClickListener inboxClickListener, IIconResolver iconResolver, FlexboxLayoutManager layout, IColorMixer colorMixer, IContextualMenuClickListener contextualMenuClickListener, IHomeViewStrings homeViewStrings)
        {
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

        /// <summary>
        /// Throws if the position is outside the flattened list.
        /// </summary>
        private FlattenedMenuRow GetItem(int position) => _items[position];

        private void AddMenuItems() => _items.AddRange(MenuFlattener.ItemsForMenu(_menu));

        /// <summary>
        /// Lowers the column count from ColumnSpan while one column of the padded-in width is no
        /// wider than the item size plus the margin times the column count. It then splits the
        /// width into that many columns and takes away a margin on each side. For example, width
        /// 1080 px, item 350 px, margin 8: 6 gives 180 ≤ 398, 5 gives 216 ≤ 390, 4 gives 270 ≤ 382,
        /// 3 gives 360 ≤ 374, 2 gives 540 &gt; 366, so the result is 540 − 16 = 524. A width of 0
        /// goes straight down to one column.
        /// </summary>
        private int GetSizeOfItem(View view)
        {
            var columnSpan = ColumnSpan;
            var itemSize = view.DpToPx(MinItemSizeDp);
            // The margin read from the layout params is already in pixels, so it is used as is.
            var itemMargin = ((ViewGroup.MarginLayoutParams)view.LayoutParameters).LeftMargin;

            while (columnSpan > 1 &&
                   (_layout.Width - _layout.PaddingLeft - _layout.PaddingRight) / columnSpan <=
                   itemSize + itemMargin * columnSpan)
            {
                columnSpan--;
            }

            // Integer division, so any leftover pixels are dropped.
            return ((_layout.Width - _layout.PaddingLeft - _layout.PaddingRight) / columnSpan) - itemMargin * 2;
        }

        public void OnWorkflowClicked(Workflow workflow)
        {
            _workflowClickListener.WorkflowClicked(workflow);
        }

        public void OnInboxClicked(Inbox inbox)
        {
            _inboxClickListener.InboxClicked(inbox);
        }

        /// <summary>
        /// One holder type serves every layout. Child views are looked up by id when the row is
        /// bound.
        /// </summary>
        public override RecyclerView.ViewHolder Create(View itemView, int resourceId)
        {
            return new DisposalBagRecyclerViewHolder(itemView);
        }

        private void BindForMenu(DisposalBagRecyclerViewHolder holder, Menu menu)
        {
            // The menu is repsonsible for this already and there doesn't seem to be a use
            // case for it in Android.
        }

        private void BindForCategory(DisposalBagRecyclerViewHolder holder, Category category)
        {
            holder.TextView(Resource.Id.homeCategoryText).Text = category.Title;
        }

        private void BindForWorkflow(DisposalBagRecyclerViewHolder holder, Workflow workflow)
        {
            // The card width is set on the flexbox params, and the same value later sets the
            // container height, which keeps the card square.
            var itemSize = GetSizeOfItem(holder.ItemView);

            var layoutParams = (FlexboxLayoutManager.LayoutParams)holder.ItemView.LayoutParameters;
            layoutParams.Width = itemSize;

            holder.TextView(Resource.Id.workflowTitleText).Text = workflow.Title;

            holder.TextView(Resource.Id.workflowDescText).Text = workflow.Description;
            // An empty description is hidden so it takes up no space.
            holder.TextView(Resource.Id.workflowDescText).Visibility = string.IsNullOrEmpty(workflow.Description) ? ViewStates.Gone : ViewStates.Visible;

            var workflowPauseBar = holder.ConstraintLayout(Resource.Id.workflowResumeIcon);
            var workflowPauseIcon = holder.ImageView(Resource.Id.workflowPauseIcon);
            var workflowPauseText = holder.TextView(Resource.Id.workflowPauseText);
            workflowPauseText.Text = _homeViewStrings.Paused;
            // The pause bar shows only for paused workflows, and its label always comes from the
            // view strings.
            workflowPauseBar.Visibility = workflow.IsPaused ? ViewStates.Visible : ViewStates.Gone;

            // A hex code that cannot be parsed falls back to white.
            var themeColorCode = ColorCode.Parse(workflow.ThemeColorHexCode).Otherwise(ColorCode.White);

            var designIcon = holder.ImageView(Resource.Id.workflowDesignIcon);
            var menuIcon = holder.ImageView(Resource.Id.homeWorkflowCardMenu);

            designIcon.SetImageDrawable(_iconResolver.Resolve(workflow.Icon).GetIcon());
            // The design icon is drawn at about two thirds opacity.
            designIcon.Alpha = 0.67f;

            // If the colour mixer picks white text for this theme colour, the icons and pause text
            // are made white. Otherwise they are made black. The design icon uses the platform's
            // black constant, and the other views use the app's black colour resource.
            if (_colorMixer.CreateTextColor(themeColorCode).Equals(ColorCode.White))
            {
                designIcon.SetColorFilter(global::Android.Graphics.Color.White, PorterDuff.Mode.SrcIn);
                menuIcon.SetColorFilter(global::Android.Graphics.Color.White, PorterDuff.Mode.SrcIn);
                workflowPauseText.SetTextColor(global::Android.Graphics.Color.White);
                workflowPauseIcon.SetColorFilter(global::Android.Graphics.Color.White);
            }
            else
            {
                global::Android.Graphics.Color color = new global::Android.Graphics.Color(ContextCompat.GetColor(holder.ItemView.Context, Resource.Color.black));
                designIcon.SetColorFilter(global::Android.Graphics.Color.Black, PorterDuff.Mode.SrcIn);
                menuIcon.SetColorFilter(color, PorterDuff.Mode.SrcIn);
                workflowPauseText.SetTextColor(color);
                workflowPauseIcon.SetColorFilter(color);
            }

            var cardView = holder.CardView(Resource.Id.workflowCard);
            var cardLayout = holder.ViewGroup(Resource.Id.workflowCardContainer);
            // Uses the same value as the width above, so the card is square.
            cardLayout.LayoutParameters.Height = itemSize;
            cardView.SetCardBackgroundColor(themeColorCode.ToAndroidColor());
            // The listener gets the workflow and this adapter, which exposes OnWorkflowClicked.
            cardView.SetOnClickListener(new WorkflowRowOnClickListener(workflow, this));

            // The menu icon opens the contextual menu for this workflow, not the workflow itself.
            menuIcon.SetOnClickListener(new ActionClickListener(() => _contextualMenuClickListener.OnContextualMenuClicked(workflow)));
        }

        private void BindForInbox(DisposalBagRecyclerViewHolder holder, Inbox inbox)
        {
            var itemSize = GetSizeOfItem(holder.ItemView);

            var layoutParams = (FlexboxLayoutManager.LayoutParams)holder.ItemView.LayoutParameters;
            layoutParams.Width = itemSize;

            holder.TextView(Resource.Id.inboxTitleText).Text = inbox.Title;

            holder.TextView(Resource.Id.inboxDescText).Text = inbox.Description;
            holder.TextView(Resource.Id.inboxDescText).Visibility = string.IsNullOrEmpty(inbox.Description) ? ViewStates.Gone : ViewStates.Visible;

            holder.TextView(Resource.Id.inboxItemAmount).Text = inbox.BadgeValue.ToString();

            var workflowPauseBar = holder.ConstraintLayout(Resource.Id.inboxPauseLayout);
            // Inbox cards always hide their pause bar.
            workflowPauseBar.Visibility = ViewStates.Gone;

            holder.ImageView(Resource.Id.inboxDesignIcon).SetImageDrawable(_iconResolver.Resolve(inbox.Icon).GetIcon());

            var themeColorCode = ColorCode.Parse(inbox.ThemeColorHexCode).Otherwise(ColorCode.White);

            var designIcon = holder.ImageView(Resource.Id.inboxDesignIcon);

            designIcon.SetImageDrawable(_iconResolver.Resolve(inbox.Icon).GetIcon());
            designIcon.SetColorFilter(_colorMixer.CreateTextColor(themeColorCode).Equals(ColorCode.White)
                ? global::Android.Graphics.Color.White
                : global::Android.Graphics.Color.Black, PorterDuff.Mode.SrcIn);

            holder.ImageView(Resource.Id.inboxDesignIcon).SetBackgroundColor(themeColorCode.ToAndroidColor());

            var cardView = holder.CardView(Resource.Id.inboxCard);
            cardView.SetCardBackgroundColor(themeColorCode.ToAndroidColor());
            var underneath = holder.CardView(Resource.Id.inboxCardUnderneath);
            // The card underneath takes the colour of the first task only. If that colour cannot
            // be parsed, it uses the theme colour made 0.1 brighter. With no tasks, it uses the
            // theme colour made 0.1 darker.
            if (inbox.Tasks.Any())
            {
                var taskColorCode = ColorCode.Parse(inbox.Tasks.First().ColorCode).Otherwise(_colorMixer.AdjustBrightness(themeColorCode, 0.1f));
                underneath.SetCardBackgroundColor(taskColorCode.ToAndroidColor());
            }
            else
            {
                var darkerColorCode = _colorMixer.AdjustBrightness(themeColorCode, -0.1f);
                underneath.SetCardBackgroundColor(darkerColorCode.ToAndroidColor());
            }

            // This is the same inboxCard view fetched above. The click is set here and goes to the
            // inbox listener.
            var cardViewUnderneath = holder.CardView(Resource.Id.inboxCard);
            cardViewUnderneath.SetCardBackgroundColor(themeColorCode.ToAndroidColor());
            cardViewUnderneath.SetOnClickListener(new ActionClickListener(() => OnInboxClicked(inbox)));

            var cardLayout = holder.ViewGroup(Resource.Id.inboxCardContainer);
            // Matches the width set above, so the inbox card is square too.
            cardLayout.LayoutParameters.Height = itemSize;
        }

        /// <summary>
        /// Sends each row to the bind method for its kind. Menu rows bind nothing.
        /// </summary>
        public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position) => GetItem(position)
            .Switch(
                menu => BindForMenu(viewHolder, menu),
                category => BindForCategory(viewHolder, category),
                workflow => BindForWorkflow(viewHolder, workflow),
                inbox => BindForInbox(viewHolder, inbox)
            );


        /// <summary>
        /// Maps each row kind to its layout, in the same order of cases as BindTyped.
        /// </summary>
        public override int ResourceIdForPosition(int position) => GetItem(position).Match(
            menu => Resource.Layout.Item_Home_MenuHeader,
            category => Resource.Layout.Item_Home_GroupHeader,
            workflow => Resource.Layout.Item_Home_Workflow,
            inbox => Resource.Layout.Item_Home_Inbox
        );
    }
}
