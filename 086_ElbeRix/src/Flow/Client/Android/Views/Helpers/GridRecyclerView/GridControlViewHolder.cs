/*
 * Holds one plain grid cell and chooses at construction what a tap on it does. In a grid that is
 * selectable but not editable, a tap toggles selection of its row; otherwise it opens the row's
 * detail view. Both actions go through the GridControlAdapter, using the holder's position at tap
 * time. When binding, the adapter sets the cell text, an accessibility identifier and the selected
 * look through the public methods.
 */
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.Helpers;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using AColor = Android.Graphics.Color;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.GridRecyclerView
{
    public class GridControlViewHolder : RecyclerView.ViewHolder
    {
        private readonly bool isSelectable;
        private readonly bool isEditable;
        private View container;
        private TextView textViewCellText;

        public GridControlViewHolder(View itemView, GridControlAdapter gridControlAdapter, bool isSelectable, bool isEditable) : base(itemView)
        {
            this.isSelectable = isSelectable;
            this.isEditable = isEditable;
            this.container = this.ItemView;
            this.textViewCellText = this.ItemView.FindViewById<TextView>(Resource.Id.textViewCellText);

            // The non-short-circuit & still evaluates both flags with the same result as &&;
            // editable grids open details even when they are selectable.
            if (!this.isEditable & this.isSelectable)
            {
                this.ConfigureSelectRowMode(itemView, gridControlAdapter);
            }
            else
            {
                this.ConfigureOpenDetailsMode(itemView, gridControlAdapter);
            }
        }

        public void SetText(string text)
        {
            // Layouts without textViewCellText ignore the text and the identifier.
            if (textViewCellText != null)
            {
                textViewCellText.Text = text;
            }
        }

        public void SetCellIdentifierPrefix(string identifier)
        {
            if (textViewCellText != null)
            {
                textViewCellText.ContentDescription = identifier + "_text";
            }
        }

        public void UpdateSelected(bool isSelected, GridCell.ColumnStyle columnStyle)
        {
            // The background resource is replaced before the layer lookup so the colour goes onto
            // the newly set drawable.
            ItemView.SetBackgroundResource(isSelected
                ? Resource.Drawable.grid_rounded_selected
                : Resource.Drawable.grid_rounded_shape);

            // Unlike the checkbox holder, the last argument follows the column's UseLightColor
            // flag.
            var backgroundColor = StyleHelper.GetGridColorStyle(columnStyle.Color, columnStyle.IsSelected, true, columnStyle.UseLightColor);

            var backgroundLayerDrawable = ItemView.Background as LayerDrawable;

            var backgroundLayerColor = backgroundLayerDrawable.FindDrawableByLayerId(Resource.Id.gridBackgroundStyleLayer) as GradientDrawable;

            backgroundLayerColor.SetColor((int) backgroundColor);
        }
        private void ConfigureOpenDetailsMode(View itemView, GridControlAdapter gridControlAdapter)
        {
            itemView.Click += (sender, args) =>
            {
                this.OpenDetailsView(gridControlAdapter);
            };
        }

        private void ConfigureSelectRowMode(View itemView, GridControlAdapter gridControlAdapter)
        {
            itemView.Click += (sender, args) => { this.SelectRow(gridControlAdapter); };
        }

        private void SelectRow(GridControlAdapter gridControlAdapter)
        {
            // LayoutPosition is read at tap time, because a recycled holder may now show a
            // different position than when it was created.
            var selectedPosition = this.LayoutPosition;

            gridControlAdapter.ToggleSelectRow(selectedPosition);
        }

        private void OpenDetailsView(GridControlAdapter gridControlAdapter)
        {
            var selectedPosition = this.LayoutPosition;

            gridControlAdapter.OpenRowDetailView(selectedPosition);
        }
    }
}
