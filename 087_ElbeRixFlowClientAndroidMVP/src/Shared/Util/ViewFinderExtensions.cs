/*
 * Typed shortcuts over IViewFinder.View: each method looks up a view by resource id as the named
 * Android or Material widget type, so call sites need not write the generic argument.
 */
using Android.Views;
using Android.Widget;
using Google.Android.Material.Button;
using Google.Android.Material.TextField;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Util {
    // ReSharper disable once InconsistentNaming
    public static class ViewFinderExtensions {
        /// <summary>
        /// Each shortcut only passes the id and type to View. What happens for an id that is not
        /// found, or that belongs to a different widget type, depends on the view finder that
        /// implements it.
        /// </summary>
        public static LinearLayout LinearLayout(this IViewFinder viewFinder, int id) => viewFinder.View<LinearLayout>(id);
        public static TextView TextView(this IViewFinder viewFinder, int id) => viewFinder.View<TextView>(id);
        public static ImageButton ImageButton(this IViewFinder viewFinder, int id) => viewFinder.View<ImageButton>(id);
        /// <summary>
        /// This returns the platform Android.Widget SearchView, not an AndroidX one.
        /// </summary>
        public static SearchView SearchView(this IViewFinder viewFinder, int id) => viewFinder.View<SearchView>(id);
        public static ImageView ImageView(this IViewFinder viewFinder, int id) => viewFinder.View<ImageView>(id);
        public static ViewGroup ViewGroup(this IViewFinder viewFinder, int id) => viewFinder.View<ViewGroup>(id);
        /// <summary>
        /// The full namespace is written because no using directive here imports the Material chip
        /// namespace.
        /// </summary>
        public static Google.Android.Material.Chip.Chip Chip(this IViewFinder viewFinder, int id) => viewFinder.View<Google.Android.Material.Chip.Chip>(id);
        /// <summary>
        /// This is the AndroidX RecyclerView, written out in full because its namespace is not
        /// imported here.
        /// </summary>
        public static AndroidX.RecyclerView.Widget.RecyclerView RecyclerView(this IViewFinder viewFinder, int id) => viewFinder.View<AndroidX.RecyclerView.Widget.RecyclerView>(id);
        /// <summary>
        /// The full name is spelled out because the Material floating action button namespace is
        /// not imported.
        /// </summary>
        public static Google.Android.Material.FloatingActionButton.FloatingActionButton FloatingActionButton(this IViewFinder viewFinder, int id) => viewFinder.View<Google.Android.Material.FloatingActionButton.FloatingActionButton>(id);
        public static HorizontalScrollView HorizontalScrollView(this IViewFinder viewFinder, int id) => viewFinder.View<HorizontalScrollView>(id);
        public static ListView ListView(this IViewFinder viewFinder, int id) => viewFinder.View<ListView>(id);
        /// <summary>
        /// A MaterialButton derives from Button, so this shortcut also finds one typed as a plain
        /// Button.
        /// </summary>
        public static Button Button(this IViewFinder viewFinder, int id) => viewFinder.View<Button>(id);
        public static ProgressBar ProgressBar(this IViewFinder viewFinder, int id) => viewFinder.View<ProgressBar>(id);
        /// <summary>
        /// This finds the Material wrapper that draws the hint and error; the inner field comes
        /// from TextInputEditText.
        /// </summary>
        public static TextInputLayout TextInputLayout(this IViewFinder viewFinder, int id) => viewFinder.View<TextInputLayout>(id);
        public static TextInputEditText TextInputEditText(this IViewFinder viewFinder, int id) => viewFinder.View<TextInputEditText>(id);
        public static MaterialButton MaterialButton(this IViewFinder viewFinder, int id) => viewFinder.View<MaterialButton>(id);
        /// <summary>
        /// Material card type, separate from the AndroidX CardView shortcut below.
        /// </summary>
        public static Google.Android.Material.Card.MaterialCardView MaterialCardView(this IViewFinder viewFinder, int id) => viewFinder.View<Google.Android.Material.Card.MaterialCardView>(id);
        public static RelativeLayout RelativeLayout(this IViewFinder viewFinder, int id) => viewFinder.View<RelativeLayout>(id);
        public static FrameLayout FrameLayout(this IViewFinder viewFinder, int id) => viewFinder.View<FrameLayout>(id);
        /// <summary>
        /// AndroidX card type, written with its full namespace.
        /// </summary>
        public static AndroidX.CardView.Widget.CardView CardView(this IViewFinder viewFinder, int id) => viewFinder.View<AndroidX.CardView.Widget.CardView>(id);
        /// <summary>
        /// The full namespace is written because the AndroidX constraint layout namespace is not
        /// imported.
        /// </summary>
        public static AndroidX.ConstraintLayout.Widget.ConstraintLayout ConstraintLayout(this IViewFinder viewFinder, int id) => viewFinder.View<AndroidX.ConstraintLayout.Widget.ConstraintLayout>(id);
        public static RadioButton RadioButton(this IViewFinder viewFinder, int id) => viewFinder.View<RadioButton>(id);
        /// <summary>
        /// Plain EditText, also suitable for a TextInputEditText, which derives from it.
        /// </summary>
        public static EditText EditText(this IViewFinder viewFinder, int id) => viewFinder.View<EditText>(id);
    }
}
