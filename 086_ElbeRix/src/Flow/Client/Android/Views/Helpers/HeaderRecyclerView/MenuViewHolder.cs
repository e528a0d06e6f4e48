/*
 * MvvmCross view holder that hands its view and Android binding context to MvxViewHolder and adds
 * nothing further.
 */
using ElbeRix.Flow.Client.Core.ViewModels.Home;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public class MenuViewHolder : MvxViewHolder
    {
        public MenuViewHolder(global::Android.Views.View view, Cirrious.MvvmCross.Binding.Droid.BindingContext.IMvxAndroidBindingContext context) : base(view, context)
        {
        }
    }
}
