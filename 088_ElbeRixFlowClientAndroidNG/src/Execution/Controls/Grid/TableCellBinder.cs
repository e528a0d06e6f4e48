/*
 * Static helpers that bind and measure single grid cells for GridTableAdapter. The bind methods
 * reset a reused cell's text, colors, sort arrow, alignment, line count, height and click listener
 * on every bind, so nothing from an earlier binding carries over. The calculate methods inflate a
 * throwaway selection or header cell and measure it, giving the selection column width and the
 * header height shared by all header cells.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid;

public static class TableCellBinder
{
    public static void BindBodyCell(
        TextView cell,
        string text,
        bool breakText,
        int height,
        Presenter.Shared.Typography.TextAlignment alignment,
        IMaybe<ColorCode> rowColor,
        IMaybe<ColorCode> cellColor,
        Action clickAction,
        IThrottleState throttleState)
    {
        cell.Text = text;
        // The throttle state passed in is shared with the caller, so taps are throttled through it
        // together with its other users.
        cell.SetOnClickListener(new ThrottleActionClickListener(clickAction, throttleState));

        // A cell color wins over a row color, and white is used when neither is set; e.g. row red
        // with no cell color gives red.
        var cellBackgroundColor = cellColor
            .Select(c => c)
            .Otherwise(rowColor
                           .Select(c => c)
                           .Otherwise(ColorCode.White));

        var cellBackgroundColorAndroid = cellBackgroundColor.ToAndroidColor();
        
        // The cell background must be a LayerDrawable, otherwise the cast fails; if the color
        // layer is missing, the ?. calls below skip coloring.
        var backgroundDrawable = ((LayerDrawable)cell.Background!)
            .FindDrawableByLayerId(Resource.Id.inner_border_ColorLayer);
        
        // BlendModeColorFilter needs API 29, so older versions use the ColorFilter and PorterDuff
        // overloads instead.
        if (OperatingSystem.IsAndroidVersionAtLeast(29))
        {
            backgroundDrawable?.SetColorFilter(
                new BlendModeColorFilter(ColorCode.White.ToAndroidColor(), BlendMode.SrcOut));
        }
        else
        {
            backgroundDrawable?.SetColorFilter(new ColorFilter());
        }
        
        // The resolved background color is applied to the color layer with SrcOut.
        if (OperatingSystem.IsAndroidVersionAtLeast(29))
        {
            backgroundDrawable?.SetColorFilter(
                new BlendModeColorFilter(cellBackgroundColorAndroid, BlendMode.SrcOut));
        }
        else
        {
            backgroundDrawable?.SetColorFilter(
                cellBackgroundColorAndroid, PorterDuff.Mode.SrcOut!);
        }

        cell.SetMaxLines(breakText ? GridTableAdapter.MaxLinesForBreakingCell : 1);
        // The text color is derived from the resolved background color, not from the row or cell
        // color alone.
        var coloredTextColor = ColorMixer.Instance.CreateTextColor(cellBackgroundColor);

        cell.SetTextColor(coloredTextColor.ToAndroidColor());
        cell.Gravity = alignment.ToGravity();
        cell.Ellipsize = alignment.ToTruncateAt();
        cell.LayoutParameters!.Height = height;
    }

    public static void BindHeaderCell(
        TextView cell,
        string text,
        Presenter.Shared.Typography.TextAlignment alignment,
        Action clickAction,
        IMaybe<GridSorting> sorting,
        int columnIndex)
    {
        // True only when a sorting is present and its column index equals this column's index.
        var isSortedByThis = sorting
            .Select(s => s.ColumnIndex)
            .ValueEquals(columnIndex);

        var tintColor = isSortedByThis
            ? new Color(ContextCompat.GetColor(cell.Context!, Resource.Color.colorFlowGreen))
            : new Color(ContextCompat.GetColor(cell.Context!,
                                               Resource.Color.colorFlowInk));

        cell.SetTextColor(tintColor);
        cell.Text = text;

        // −1 when this column is not the sorted one, so the check below leaves the cell without an
        // arrow; descending shows the down arrow and ascending the up arrow.
        var arrowDrawableResource = sorting
            .Where(_ => isSortedByThis)
            .Select(s => s.Descending
                            ? Resource.Drawable.ic_flow_arrow_down_14dp
                            : Resource.Drawable.ic_flow_arrow_up_14dp)
            .Otherwise(() => -1);

        // The arrow goes in the right-hand slot, after the header text.
        cell.SetCompoundDrawablesWithIntrinsicBounds(
            null,
            null,
            arrowDrawableResource > 0
                ? ContextCompat.GetDrawable(cell.Context!, arrowDrawableResource)
                : null,
            null);

        if (isSortedByThis)
        {
            // Tints the arrow in the same green as the sorted column's text.
            cell.SetCompoundDrawableColors(tintColor);
        }

        cell.SetLines(1);
        cell.Gravity = GravityFlags.CenterVertical | alignment.ToGravity();
        cell.SetOnClickListener(new ActionClickListener(clickAction));
    }

    public static int CalculateSelectionColumnWidth(
        Context context,
        GridSelectionMode selectionMode)
    {
        // Without a selection mode there is no selection column, so its width is 0.
        if (selectionMode == GridSelectionMode.None)
        {
            return 0;
        }

        // SingleSelect is measured with the radio cell, and MultiSelect with the check box cell.
        using var cell = LayoutInflater.FromContext(context)
            .Inflate(selectionMode == GridSelectionMode.SingleSelect
                         ? Resource.Layout.grid_grid_selection_body_radio
                         : Resource.Layout.grid_grid_selection_body_checkbox,
                     null);

        // An unspecified spec in both directions gives the cell its natural width.
        var spec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
        cell.Measure(spec, spec);
        return cell.MeasuredWidth;
    }

    public static void BindSelectionCell(CompoundButton cell, bool isSelected, Action action)
    {
        cell.Checked = isSelected;
        cell.SetOnClickListener(new ActionClickListener(action));
    }

    public static int CalculateHeaderHeight(LayoutInflater inflater, GridSelectionMode mode)
    {
        var cell = mode == GridSelectionMode.MultiSelect
                       ? inflater.Inflate(Resource.Layout.grid_grid_selection_head_multiselect, null)
                       : inflater.Inflate(Resource.Layout.grid_grid_selection_head, null);

        // Only the plain header is a TextView; it gets one character of text so it is measured
        // with a line of content.
        if (mode != GridSelectionMode.MultiSelect)
        {
            ((TextView)cell)!.Text = "@";
        }

        // The width is fixed and the height unspecified, so the result is the cell's natural
        // height.
        var widthSpec = View.MeasureSpec.MakeMeasureSpec(
            int.MaxValue, MeasureSpecMode.Exactly);

        var heightSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
        cell.Measure(widthSpec, heightSpec);
        return cell.MeasuredHeight;
    }
}
