/*
 * Holds the last width passed in through SetMeasureSpecs and returns it from ScreenWidth; before
 * any call, ScreenWidth returns zero.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Display;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Misc
{
    public class ScreenWidthProvider : IScreenWidthProvider
    {
        private int _screenWidth;

        public int ScreenWidth() => _screenWidth;

        public void SetMeasureSpecs(MeasureSpec measureSpec)
        {
            _screenWidth = measureSpec.Width;
        }
    }
}
