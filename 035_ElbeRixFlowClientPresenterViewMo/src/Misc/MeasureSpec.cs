/*
 * Immutable width value that ScreenWidthProvider.SetMeasureSpecs copies into its stored screen
 * width.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Misc
{
    public readonly struct MeasureSpec
    {
        public int Width { get; }
        public MeasureSpec(int width)
        {
            Width = width;
        }
    }
}
