/*
 * A header adapter that plays a fade-in animation the first time each higher position is bound.
 * Items therefore animate while scrolling down but not when scrolling back up.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.Animations;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.PinnedSteps
{
    public class PinnedUserStepAdapter : HeaderRecyclerViewAdapter
    {
        /// <summary>
        /// The highest position animated so far. Starting at -1 lets position 0 animate, and the
        /// value is not reset when the list changes.
        /// </summary>
        private int lastPosition = -1;
        private IMvxAndroidCurrentTopActivity topActivityResolver;

        public PinnedUserStepAdapter(IMvxAndroidBindingContext bindingContext, IRecyclerViewTemplateSelector templateSelector, HeaderRecyclerView.HeaderRecyclerView recyclerView)
            : base(bindingContext, templateSelector, recyclerView)
        {
            // Resolved once, so the animation is loaded from whichever activity is on top at bind
            // time.
            topActivityResolver = Mvx.Resolve<IMvxAndroidCurrentTopActivity>();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            SetAnimation(holder.ItemView, position);
        }

        private void SetAnimation(View itemView, int position)
        {
            // Binding positions 0, 1 and 2 animates each of them. Binding position 1 again
            // afterwards does not, because 1 is not above 2.
            if (position > lastPosition)
            {
                Animation animation = AnimationUtils.LoadAnimation(topActivityResolver.Activity, Resource.Animation.intro_exercise_fade_in);
                itemView.StartAnimation(animation);
                lastPosition = position;
            }
        }
    }
}
