/*
 * Provides typed view lookup by resource id. ViewFinderExtensions wraps IViewFinder.GetView<T> in
 * one named method per widget type. ViewDisposalBag implements IViewFinder over either a View or
 * an Activity root and caches each lookup by id. After Dispose, the bag disposes the cached views
 * and answers every later lookup with null, so code that still holds the bag after its owner is
 * destroyed gets null instead of touching released views.
 */
using System;
using System.Collections.Generic;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.RecyclerView.Widget;
using Android.App;
using Android.Widget;
using Android.Views;
using Google.Android.Material.Button;
using Google.Android.Material.Card;
using Google.Android.Material.Chip;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.TextField;
using ElbeRix.Framework.Util;
using SearchView = Android.Widget.SearchView;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Util
{
    /// <summary>
    /// Each method only fixes the type argument of GetView, so its null and caching behaviour are
    /// those of the IViewFinder passed in.
    /// </summary>
    public static class ViewFinderExtensions
    {
        public static LinearLayout LinearLayout(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<LinearLayout>(id);
        }

        public static TextView TextView(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<TextView>(id);
        }

        public static ImageButton ImageButton(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<ImageButton>(id);
        }

        /// <summary>
        /// Returns the framework Android.Widget.SearchView, chosen by the alias above, not the
        /// AppCompat widget.
        /// </summary>
        public static SearchView SearchView(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<SearchView>(id);
        }

        public static ImageView ImageView(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<ImageView>(id);
        }

        public static ViewGroup ViewGroup(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<ViewGroup>(id);
        }

        public static Chip Chip(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<Chip>(id);
        }

        public static RecyclerView RecyclerView(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<RecyclerView>(id);
        }

        public static FloatingActionButton FloatingActionButton(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<FloatingActionButton>(id);
        }

        public static HorizontalScrollView HorizontalScrollView(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<HorizontalScrollView>(id);
        }

        public static ListView ListView(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<ListView>(id);
        }

        public static Button Button(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<Button>(id);
        }

        public static ProgressBar ProgressBar(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<ProgressBar>(id);
        }

        public static TextInputLayout TextInputLayout(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<TextInputLayout>(id);
        }

        public static TextInputEditText TextInputEditText(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<TextInputEditText>(id);
        }

        public static MaterialButton MaterialButton(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<MaterialButton>(id);
        }

        public static MaterialCardView MaterialCardView(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<MaterialCardView>(id);
        }

        public static RelativeLayout RelativeLayout(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<RelativeLayout>(id);
        }

        public static FrameLayout FrameLayout(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<FrameLayout>(id);
        }

        public static CardView CardView(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<CardView>(id);
        }

        public static ConstraintLayout ConstraintLayout(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<ConstraintLayout>(id);
        }

        public static RadioButton RadioButton(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<RadioButton>(id);
        }

        public static EditText EditText(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<EditText>(id);
        }

        /// <summary>
        /// Toolbar here is the AndroidX AppCompat toolbar, again selected by the alias at the top
        /// of the file.
        /// </summary>
        public static Toolbar Toolbar(this IViewFinder viewFinder, int id)
        {
            return viewFinder.GetView<Toolbar>(id);
        }
    }

    /// <summary>
    /// Keeps found views per id so that repeated lookups do not search the hierarchy again, and
    /// owns those views for disposal.
    /// </summary>
    internal sealed class ViewDisposalBag : IViewFinder, IDisposable
    {
        /// <summary>
        /// Null once disposed; every member checks it to tell a live bag from a destroyed one.
        /// </summary>
        private Dictionary<int, View> Retained { get; set; } = new Dictionary<int, View>();

        /// <summary>
        /// Both constructors store the root as one side of an Either, so Find can dispatch on
        /// whichever kind was supplied.
        /// </summary>
        public ViewDisposalBag(View root)
        {
            Root = root;
        }

        public ViewDisposalBag(Activity root)
        {
            Root = root;
        }

        private Either<View, Activity> Root { get; }

        /// <summary>
        /// The cached view is cast with as, so asking for an id with the wrong widget type returns
        /// null instead of throwing.
        /// </summary>
        private TView FindAndRetain<TView>(int id) where TView : View
        {
            return Retained.GetOrAddIfNotNull(id, () => Find(id)) as TView;
        }

        /// <summary>
        /// Searches from the root View, or through the Activity's own FindViewById, depending on
        /// which constructor was used.
        /// </summary>
        private View Find(int id)
        {
            return Root.Match(view => view.FindViewById(id), activity => activity.FindViewById(id));
        }

        /// <summary>
        /// Returns null after Dispose without searching, even when the id exists in the hierarchy.
        /// </summary>
        public TView GetView<TView>(int id) where TView : View
        {
            return Retained != null ? FindAndRetain<TView>(id) : null;
        }

        /// <summary>
        /// Disposes each retained view, skipping null entries, then drops the dictionary; a second
        /// call finds Retained null and only suppresses finalization again.
        /// </summary>
        public void Dispose()
        {
            if (Retained != null)
            {
                foreach (var view in Retained.Values)
                {
                    view?.Dispose();
                }

                Retained = null;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// True exactly when Dispose has run.
        /// </summary>
        public bool IsDestroyed()
        {
            return Retained == null;
        }
    }
}
