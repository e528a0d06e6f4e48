/*
 * The two scroll directions, vertical and horizontal, for NavApp content.
 */
namespace ElbeRix.Flow.Client.Presenter.NavApp;

public enum ScrollAxis
{
    Vertical,
    Horizontal,
}
