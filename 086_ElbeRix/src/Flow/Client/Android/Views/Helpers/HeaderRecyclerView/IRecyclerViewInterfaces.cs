/*
 * Two callback contracts for a recycler view with headers: one receives new sizes as
 * System.Drawing.SizeF, the other maps items to layout ids and flags header items.
 */
using System.Drawing;

namespace ElbeRix.Flow.Client.Android.Views.Helpers.HeaderRecyclerView
{
    public interface IRecyclerViewSizeChangedHandler
    {
        void OnSizeChanged(SizeF newSize);
    }

    public interface IRecyclerViewTemplateSelector
    {
        int GetLayoutForType(object item);

        bool IsHeader(object item);
    }
}
