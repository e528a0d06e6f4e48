/*
 * Keeps grid cells that hold a checkbox image in step with row selection. A tap on that image
 * becomes a row-selection toggle on the adapter. When binding, the adapter calls
 * SetCellIdentifierPrefix and UpdateSelected so the image, its accessibility text and the cell
 * background match the selected state. The click handler is attached only once, in the
 * constructor.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView
{
    public class CheckableGridControlViewHolder : RecyclerView.ViewHolder
    {
        public CheckableGridControlViewHolder(View itemView, GridControlAdapter gridControlAdapter) : base(itemView)
        {
            var checkBoxImageView = itemView.FindViewById<ImageView>(Resource.Id.checkbox);
            // Item layouts without a checkbox view get no handler, so taps on them never toggle
            // selection.
            if (checkBoxImageView != null)
            {
                checkBoxImageView.Click += (sender, args) =>
                {
                    // LayoutPosition is read when the tap happens rather than at construction,
                    // because a recycled holder is rebound to other positions; reading it earlier
                    // would toggle the wrong row.
                    var selectedPosition = this.LayoutPosition;
                    gridControlAdapter.ToggleSelectRow(selectedPosition);
                };
            }
        }

        public void SetCellIdentifierPrefix(string identifier, bool isSelected)
        {
            var checkBoxImageView = ItemView.FindViewById<ImageView>(Resource.Id.checkbox);
            if (checkBoxImageView != null)
            {
                // need to know if this is selected to get the correct suffix for control number translation
                var suffix = isSelected ? "_check_selected" : "_check";

                // For example, identifier "g1r002" with isSelected true yields
                // "g1r002_check_selected".
                checkBoxImageView.ContentDescription = identifier + suffix;
            }
        }

        public void UpdateSelected(bool isSelected, GridCell.ColumnStyle columnStyle)
        {
            // The item background as well as the check image is set inside the callback given for
            // the checkbox view.
            ItemView.DoById<ImageView>(Resource.Id.checkbox, (checkMarkImageView) =>
            {
                // The background resource is replaced first, so the layer lookup below works on
                // the newly set drawable rather than the one it replaced.
                ItemView.SetBackgroundResource(isSelected
                    ? Resource.Drawable.grid_rounded_selected
                    : Resource.Drawable.grid_rounded_shape);
                
                checkMarkImageView.SetImageResource(isSelected ? Resource.Drawable.selected : Resource.Drawable.unselected);
                // GridControlViewHolder passes the column's UseLightColor as the last argument;
                // this holder passes true for both trailing arguments.
                var backgroundColor = StyleHelper.GetGridColorStyle(columnStyle.Color, columnStyle.IsSelected, true, true);

                var backgroundLayerDrawable = ItemView.Background as LayerDrawable;

                var backgroundLayerColor = backgroundLayerDrawable.FindDrawableByLayerId(Resource.Id.gridBackgroundStyleLayer) as GradientDrawable;

                backgroundLayerColor.SetColor((int) backgroundColor);

            }, processChildrenRecursively: true);
        }
    }
}
