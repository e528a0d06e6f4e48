/*
 * Horizontal text alignment choices: left, right or center.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Typography
{
    public enum TextAlignment
    {
        Left,
        Right,
        Center
    }
}
