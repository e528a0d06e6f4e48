/*
 * Keyboard kinds for an input field: text, number, URL or email.
 */
namespace ElbeRix.Flow.Engine.Model.UI
{
    public enum InputKeyboardType
    {
        Text,
        Number,
        Url,
        Email
    }
}
