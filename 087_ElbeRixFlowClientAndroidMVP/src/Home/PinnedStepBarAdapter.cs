/*
 * Adapter for a bar of pinned steps, each shown as a tinted icon in a card, with at most one step
 * marked active. Clicks reach OnPinnedStepClicked through PinnedStepClickListener. That method
 * toggles ActiveStep, rebinds the affected rows and reports the new active step and an animation
 * direction to the click listener. AddPinnedItems and RemovePinnedSteps change the list and send
 * matching notifications, and the active styling is applied again on each bind.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Google.Android.Material.BottomSheet;
using AndroidX.RecyclerView.Widget;
using Android.OS;
using Android.Views;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    public class PinnedStepBarAdapter : RecyclerView.Adapter
    {
        readonly IColorMixer _colorMixer;
        readonly IPinnedStepClickListener _pinnedStepClickListener;
        readonly List<PinnedStepItem> _pinnedStepItems;
        readonly IIconResolver _iconResolver;

        public IMaybe<PinnedStepItem> ActiveStep { get; private set; }

        public PinnedStepBarAdapter(
            IEnumerable<PinnedStepItem> pinnedStepItems,
            IIconResolver iconResolver,
            IColorMixer colorMixer,
            IMaybe<PinnedStepId> activeStepId,
            IPinnedStepClickListener pinnedStepClickListener)
        {
            _iconResolver = iconResolver;
            _colorMixer = colorMixer;
            _pinnedStepItems = pinnedStepItems.ToList();
            // An active id that matches no item leaves ActiveStep empty rather than holding null.
            ActiveStep = activeStepId.Select(id => _pinnedStepItems.FirstOrDefault(p => p.Id.Equals(id))).Where(step => step != null);
            _pinnedStepClickListener = pinnedStepClickListener;
        }

        public override int ItemCount => _pinnedStepItems.Count;

        /// <summary>
        /// Returns -1 when the bar is empty.
        /// </summary>
        public int GetLastPinnedPosition() => _pinnedStepItems.Count - 1;

        /// <summary>
        /// Binding recolors the icon, attaches a new click listener carrying this item and sets the
        /// selection foreground, so a recycled holder keeps nothing from its previous item; with no
        /// active step, every item is styled as not selected.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Cast holder to the correct ViewHolder type
            var pinnedItem = _pinnedStepItems[position];
            var viewHolder = (DisposalBagRecyclerViewHolder)holder;
            //Get ImageView from viewHolder
            var pinnedIcon = viewHolder.ImageView(Resource.Id.pinnedButton);
            //Set iconView according to the current position of the ViewHolder
            pinnedIcon.SetImageDrawable(_iconResolver.Resolve(pinnedItem.IconString).GetIcon());
            //Invert color if the color is too dark
            var darkBackground = _colorMixer.CreateTextColor(pinnedItem.PinnedColorCode).Equals(Flow.Client.Presenter.Values.ColorCode.White);
            // If the color mixer picks white text for the step color, the background counts as
            // dark, so the icon is tinted white; otherwise it is tinted black.
            pinnedIcon.SetColorFilter(darkBackground ? Color.White : Color.Black, PorterDuff.Mode.SrcIn);
            //Set ImageView background according to the pinnedStepItem's color
            pinnedIcon.Background?.SetColorFilter(pinnedItem.PinnedColorCode.ToAndroidColor(), PorterDuff.Mode.SrcAtop);
            //Set listener
            viewHolder.MaterialCardView(Resource.Id.pinnedButtonCard)
                .SetOnClickListener(new PinnedStepClickListener(pinnedItem, this));
            //Style position
            ActiveStep.Switch(
                p => StylePinnedStep(pinnedIcon, p.Id.Equals(pinnedItem.Id), darkBackground),
                () => StylePinnedStep(pinnedIcon, false, darkBackground)
            );
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(viewType, parent, false);

            return new DisposalBagRecyclerViewHolder(view);
        }

        /// <summary>
        /// Every item uses the same layout, and OnCreateViewHolder inflates it from this id.
        /// </summary>
        public override int GetItemViewType(int position) => Resource.Layout.Item_Pinned_Item;

        public void AddPinnedItems(IReadOnlyList<PinnedStepItem> pinnedStepItems)
        {
            // New items are appended, so the inserted range starts at the old count.
            var insertStart = _pinnedStepItems.Count;
            _pinnedStepItems.AddRange(pinnedStepItems);
            NotifyItemRangeInserted(insertStart, pinnedStepItems.Count);
        }

        public bool RemovePinnedSteps(IReadOnlyCollection<PinnedStepId> pinnedStepIds)
        {
            bool removedActiveStep = false;
            foreach (var pinnedStepId in pinnedStepIds)
            {
                // Single throws when an id matches no item or more than one.
                var pinnedToRemove = _pinnedStepItems.Single(p => p.Id.Equals(pinnedStepId));
                // The index is taken from the current list, after earlier removals in this loop,
                // so each notification matches the positions the RecyclerView already knows.
                var indexToBeRemoved = _pinnedStepItems.IndexOf(pinnedToRemove);

                ActiveStep.IfSome(ap =>
                {
                    if (!ap.Id.Equals(pinnedStepId)) return;

                    ActiveStep = Actually.No<PinnedStepItem>();
                    // The row is notified as changed just before it is reported as removed at the
                    // same index.
                    NotifyItemChanged(indexToBeRemoved);
                    removedActiveStep = true;
                });

                _pinnedStepItems.Remove(pinnedToRemove);
                NotifyItemRemoved(indexToBeRemoved);
            }

            // True only when one of the removed steps was the active one.
            return removedActiveStep;
        }

        public void DeselectAll()
        {
            ActiveStep = Actually.No<PinnedStepItem>();
            // Every row is rebound so that no item keeps the selected foreground.
            NotifyDataSetChanged();
        }

        public void OnPinnedStepClicked(PinnedStepItem pinnedStep)
        {
            // Clicking the active step deselects it, clicking another step moves the selection to
            // it, and with none active the clicked step becomes active.
            var indexOfClicked = _pinnedStepItems.IndexOf(pinnedStep);
            PinnedStepItem toDeselect = null;

            ActiveStep.Switch(
                ap =>
                {
                    toDeselect = ap;
                    ActiveStep = pinnedStep.Id.Equals(ap.Id) ? Actually.No<PinnedStepItem>() : Actually.Yes(pinnedStep);
                },
                () => ActiveStep = Actually.Yes(pinnedStep)
            );

            NotifyItemChanged(_pinnedStepItems.IndexOf(pinnedStep));
            var direction = PinnedChangedAnimationDirection.None;

            if (toDeselect != null)
            {
                var indexOfDeselected = _pinnedStepItems.IndexOf(toDeselect);
                // Left when the clicked step lies after the previously active one: with the active
                // step at 1, a click at 3 gives Left and a click at 0 gives Right; clicking the
                // active step itself makes the indexes equal and gives Right.
                direction = indexOfClicked > indexOfDeselected ? PinnedChangedAnimationDirection.Left : PinnedChangedAnimationDirection.Right;
                NotifyItemChanged(indexOfDeselected);
            }

            // The listener gets the new ActiveStep, which is empty after a deselect, and the
            // direction stays None when nothing was active before.
            _pinnedStepClickListener.PinnedStepClicked(ActiveStep, direction);
        }

        void StylePinnedStep(View pinnedIcon, bool active, bool darkBackground)
        {
            // View.Foreground can only be set from API 23, so older devices get no selection
            // styling.
            if ((int)Build.VERSION.SdkInt < 23) return;

            if (active)
            {
                // A dark background gets the light selection drawable so that the selection stays
                // visible.
                pinnedIcon.Foreground = darkBackground ? pinnedIcon.Context.GetDrawable(Resource.Drawable.light_pinned_selection) : pinnedIcon.Context.GetDrawable(Resource.Drawable.pinned_selection);
            }
            else
            {
                pinnedIcon.Foreground = pinnedIcon.Context.GetDrawable(Resource.Drawable.pinned_not_selected);
            }
        }
    }
}
