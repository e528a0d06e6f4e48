namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    /// <summary>
    /// Maps a column size mode to a minimum width in the lookup's units.
    /// </summary>
    public class ColumnStandardSizeLookup : IColumnSizeLookup
    {
        private const int SmallColumnSize = 50;
        private const int MediumColumnSize = 120;
        private const int LargeColumnSize = 250;

        /// <summary>
        /// Gets a lookup with standard sizes.
        /// </summary>
        /// <param name="scaleFactor">Scale factor to apply for sizes.</param>
        public static IColumnSizeLookup StandardSizeLookup(float scaleFactor)
        {
            // Truncated, not rounded: at scale 1.5 the sizes are 75, 180 and 375; at 1.33 they are
            // 66, 159 and 332.
            return new ColumnStandardSizeLookup((int) (SmallColumnSize * scaleFactor),
                (int) (MediumColumnSize * scaleFactor),
                (int) (LargeColumnSize * scaleFactor));
        }

        /// <summary>
        /// Creates column standard size lookup.
        /// </summary>
        /// <param name="minSizeForSmall">Minimum size for small.</param>
        /// <param name="minSizeForMedium">Minimum size for medium.</param>
        /// <param name="minSizeForLarge">Minimum size for large.</param>
        public ColumnStandardSizeLookup(int minSizeForSmall, int minSizeForMedium, int minSizeForLarge)
        {
            MinSizeForSmall = minSizeForSmall;
            MinSizeForMedium = minSizeForMedium;
            MinSizeForLarge = minSizeForLarge;
        }

        public int MinSizeForSmall { get; }

        public int MinSizeForMedium { get; }

        public int MinSizeForLarge { get; }

        public int SizeFor(ColumnSizeMode size)
        {
            switch (size)
            {
                case ColumnSizeMode.Small:
                    return MinSizeForSmall;
                case ColumnSizeMode.Medium:
                    return MinSizeForMedium;
                case ColumnSizeMode.Large:
                    return MinSizeForLarge;
                default:
                    // Unknown modes fall back to the medium width.
                    return MinSizeForMedium;
            }
        }
    }
}
