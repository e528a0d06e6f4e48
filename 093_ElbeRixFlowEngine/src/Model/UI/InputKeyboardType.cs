/*
 * Picks the keyboard kind for an input: text, number, URL, or email.
 */
namespace ElbeRix.Flow.Engine.Model.UI
{
    public enum InputKeyboardType
    {
        Text = 0,
        Number = 1,
        Url = 2,
        Email = 3
    }
}
