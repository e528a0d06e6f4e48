/*
 * Returns a view's bounds in screen coordinates: its on-screen top-left position plus its current
 * width and height.
 */
using Android.Graphics;
using Android.Views;

namespace ElbeRix.Flow.Client.Android.NG.Shared;

public static class ViewExtensions
{
    public static Rect GetBoundingBox(this View view)
    {
        var position = new int[2];
        view.GetLocationOnScreen(position);
        return new Rect(position[0], position[1], position[0] + view.Width, position[1] + view.Height);
    }
}
