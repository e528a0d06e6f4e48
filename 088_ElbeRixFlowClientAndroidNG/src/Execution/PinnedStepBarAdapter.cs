/*
 * Drives a RecyclerView row of pinned steps, at most one of which is the active step held in
 * ActiveStep. Items are copied into an internal list at construction. AddPinnedItems and
 * RemovePinnedSteps edit that list and send matching insert, change and remove notifications, so
 * rows stay aligned with list positions. Each bound card gets a click listener built from its item
 * and this adapter. OnPinnedStepClicked toggles or moves the selection, refreshes the affected
 * rows and reports the new active step and a slide direction to the injected listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Home;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution
{
	public class PinnedStepBarAdapter : RecyclerView.Adapter
	{
		private readonly IColorMixer _colorMixer;
		private readonly IPinnedStepClickListener _pinnedStepClickListener;
		private readonly List<PinnedStepItem> _pinnedStepItems;
		private readonly IIconResolver _iconResolver;
		
		public IMaybe<PinnedStepItem> ActiveStep { get; private set; }

		public PinnedStepBarAdapter(IEnumerable<PinnedStepItem> pinnedStepItems, IIconResolver iconResolver, IColorMixer colorMixer, IMaybe<PinnedStepId> activeStepId,
			IPinnedStepClickListener pinnedStepClickListener)
		{
			_iconResolver = iconResolver;
			_colorMixer = colorMixer;
			_pinnedStepItems = pinnedStepItems.ToList();
			// The active id is looked up in the copied list; an id with no matching item leaves
			// ActiveStep empty rather than holding null.
			ActiveStep = activeStepId.Select(id => _pinnedStepItems.FirstOrDefault(p => p.Id.Equals(id))).Where(step => step != null);
			_pinnedStepClickListener = pinnedStepClickListener;
		}

		public override int ItemCount => _pinnedStepItems.Count;

		public IMaybe<int> GetActivePinnedViewAdapterPosition()
		{
			// Empty when no step is active; otherwise it is the active item's position in the
			// current list.
			return ActiveStep.Select(_pinnedStepItems.IndexOf);
		}

		public int GetLastPinnedPosition()
		{
			// Returns -1 when the list is empty.
			return _pinnedStepItems.Count - 1;
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var pinnedItem = _pinnedStepItems[position];
			var h = (DisposalBagRecyclerViewHolder)holder;
			var pinnedIcon = h.ImageView(Resource.Id.imgPinnedIcon);
			pinnedIcon.SetImageDrawable(_iconResolver.Resolve(pinnedItem.IconString).GetIcon());
			// The mixer's text colour for the pin colour decides the contrast. White text means a
			// dark background, so the icon is tinted white; otherwise it is tinted black.
			var darkBackground = _colorMixer.CreateTextColor(pinnedItem.PinnedColorCode).Equals(ColorCode.White);
			pinnedIcon.SetColorFilter(darkBackground
				? global::Android.Graphics.Color.White
				: global::Android.Graphics.Color.Black, global::Android.Graphics.PorterDuff.Mode.SrcIn);

#pragma warning disable CA1416
			// API 29 and later use BlendModeColorFilter, and older versions use the PorterDuff
			// overload. Background may be null, hence the conditional calls.
			if (OperatingSystem.IsAndroidVersionAtLeast(29))
			{
				pinnedIcon.Background?.SetColorFilter(new global::Android.Graphics.BlendModeColorFilter(pinnedItem.PinnedColorCode.ToAndroidColor(), global::Android.Graphics.BlendMode.SrcAtop));
			}
			else
			{
				pinnedIcon.Background?.SetColorFilter(pinnedItem.PinnedColorCode.ToAndroidColor(), global::Android.Graphics.PorterDuff.Mode.SrcAtop);
			}
#pragma warning restore CA1416

			var pinnedCard = h.MaterialCardView(Resource.Id.cardPinnedStep);
			// A new listener is attached on every bind, so it always carries the item now at this
			// position.
			pinnedCard.SetOnClickListener(new PinnedStepClickListener(pinnedItem, this));

			// Only the row whose id matches the active step gets the active ripple. With no active
			// step, every row is styled inactive.
			ActiveStep.Switch(p =>
			{
				StylePinnedStep(pinnedIcon, p.Id.Equals(pinnedItem.Id), darkBackground);
			}, () =>
			{
				StylePinnedStep(pinnedIcon, false, darkBackground);
			});
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var view = LayoutInflater.From(parent.Context).Inflate(viewType, parent, false);

			return new DisposalBagRecyclerViewHolder(view);
		}

		public override int GetItemViewType(int position)
		{
			// All rows share one view type, and that value is the layout resource id itself, which
			// OnCreateViewHolder inflates directly.
			return Resource.Layout.item_pinned_step;
		}

		public void AddPinnedItems(IReadOnlyList<PinnedStepItem> pinnedStepItems)
		{
			_pinnedStepItems.AddRange(pinnedStepItems);
			// The inserted range starts at the old count. For example, 3 items plus 2 added
			// notifies positions 3 and 4.
			NotifyItemRangeInserted(_pinnedStepItems.Count - pinnedStepItems.Count, pinnedStepItems.Count);
		}

		public bool RemovePinnedSteps(IReadOnlyCollection<PinnedStepId> pinnedStepIds)
		{
			var removedActiveStep = false;

			foreach (var pinnedStepId in pinnedStepIds)
			{
				// Single throws if an id is absent or matches more than one item, so every id
				// passed must currently be in the list.
				var toBeRemoved = _pinnedStepItems.Single(p => p.Id.Equals(pinnedStepId));
				// The index is recomputed for each id against the shrinking list, so each removal
				// notification matches the current positions.
				var indexToBeRemoved = _pinnedStepItems.IndexOf(toBeRemoved);
				// If the removed item is the active one, the selection is cleared and its row
				// refreshed before the removal is announced.
				ActiveStep.IfSome(ap =>
				{
					if (!ap.Id.Equals(pinnedStepId)) return;

					ActiveStep = Actually.No<PinnedStepItem>();
					NotifyItemChanged(indexToBeRemoved);
					removedActiveStep = true;
				});

				_pinnedStepItems.Remove(toBeRemoved);
				NotifyItemRemoved(indexToBeRemoved);
			}

			// True only when one of the removed ids was the active step.
			return removedActiveStep;
		}

		public void DeselectAll()
		{
			ActiveStep = Actually.No<PinnedStepItem>();
			// Rebinds all rows so every card returns to the inactive style.
			NotifyDataSetChanged();
		}

		public void OnPinnedStepClicked(PinnedStepItem pinnedStep)
		{
			// This is the clicked item's index, compared below with the index of the step that was
			// active before.
			var previousSelectionIndex = _pinnedStepItems.IndexOf(pinnedStep);
			PinnedStepItem? toDeselect = null;

			ActiveStep.Switch(ap =>
			{
				toDeselect = ap;

				// Clicking the active step again clears the selection; clicking another step moves
				// the selection to it.
				ActiveStep = pinnedStep.Id.Equals(ap.Id)
					? Actually.No<PinnedStepItem>()
					: pinnedStep.IfNotNull();
			}, () =>
			{
				ActiveStep = pinnedStep.IfNotNull();
			});

			NotifyItemChanged(_pinnedStepItems.IndexOf(pinnedStep));

			var animationDirection = PinnedChangedAnimationDirection.None;
			if (toDeselect is not null)
			{
				var indexToDeselect = _pinnedStepItems.IndexOf(toDeselect);
				// For example, clicking index 4 while index 1 was active gives Left, and clicking
				// index 1 while index 4 was active gives Right. Re-clicking the active step gives
				// Right, because the two indices are equal.
				animationDirection = previousSelectionIndex > indexToDeselect ? 
					PinnedChangedAnimationDirection.Left : 
					PinnedChangedAnimationDirection.Right;
				NotifyItemChanged(indexToDeselect);
			}

			// The listener gets the new selection, which may be empty. The direction stays None
			// when nothing was active before the click.
			_pinnedStepClickListener.PinnedStepClicked(ActiveStep, animationDirection);
		}
		
		private void StylePinnedStep(View pinnedIcon, bool active, bool darkBackground)
		{
			// The View.Foreground setter needs API 23, so older versions skip this styling
			// entirely.
			if (!OperatingSystem.IsAndroidVersionAtLeast(23))
			{
				return;
			}
			
			if (active)
			{
				pinnedIcon.Foreground = darkBackground ? 
					pinnedIcon.Context.GetDrawable(Resource.Drawable.ripple_card_dark) :
					pinnedIcon.Context.GetDrawable(Resource.Drawable.ripple_card_bright);
			}
			else
			{
				pinnedIcon.Foreground = pinnedIcon.Context.GetDrawable(Resource.Drawable.ripple_card_inactive);
			}
		}
	}
}
