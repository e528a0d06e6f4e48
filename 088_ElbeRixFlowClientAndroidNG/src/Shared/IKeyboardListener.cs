/*
 * Receives key events as a char that may be null.
 */
#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public interface IKeyboardListener
    {
        void OnKeyEvent(char? character);
    }
}
