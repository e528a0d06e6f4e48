/*
 * Receives key events as a nullable character.
 */
namespace ElbeRix.Flow.Client.Android.MVP.Shared
{
    public interface IKeyboardListener
    {
        void OnKeyEvent(char? character);
    }
}
