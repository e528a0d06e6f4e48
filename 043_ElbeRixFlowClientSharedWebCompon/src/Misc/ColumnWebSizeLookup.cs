/*
 * Maps ColumnSizeMode values to minimum column widths, either given directly or from base sizes
 * 50, 200 and 400 scaled by a factor.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

public class ColumnWebSizeLookup : IColumnSizeLookup
{
    private const int SmallColumnSize = 50;
    private const int MediumColumnSize = 200;
    private const int LargeColumnSize = 400;

    /// <summary>
    /// The casts truncate toward zero, so factor 1.25 gives 62, 250 and 500.
    /// </summary>
    public static IColumnSizeLookup WebSizeLookup(float scaleFactor)
    {
        return new ColumnWebSizeLookup(
            (int)(SmallColumnSize * scaleFactor),
            (int)(MediumColumnSize * scaleFactor),
            (int)(LargeColumnSize * scaleFactor));
    }

    public ColumnWebSizeLookup(int minSizeForSmall, int minSizeForMedium, int minSizeForLarge)
    {
        MinSizeForSmall = minSizeForSmall;
        MinSizeForMedium = minSizeForMedium;
        MinSizeForLarge = minSizeForLarge;
    }

    public int MinSizeForSmall { get; } 
    public int MinSizeForMedium { get; } 
    public int MinSizeForLarge { get; }
    /// <summary>
    /// Any mode other than Small, Medium or Large falls back to the medium width.
    /// </summary>
    public int SizeFor(ColumnSizeMode size)
    {
        return size switch
        {
            ColumnSizeMode.Small => MinSizeForSmall,
            ColumnSizeMode.Medium => MinSizeForMedium,
            ColumnSizeMode.Large => MinSizeForLarge,
            _ => MinSizeForMedium
        };
    }
}
