/*
 * Contract with one callback, DragStarted, for a drag's listener.
 */
namespace ElbeRix.Controls
{
    public interface IDragRecognizerDelegate
    {
        void DragStarted();
    }
}
