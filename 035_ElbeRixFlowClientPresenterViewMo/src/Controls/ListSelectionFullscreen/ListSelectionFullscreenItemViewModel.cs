/*
 * Base for fullscreen selection entries. IsCategory tells a view whether an entry is a header or a
 * selectable row.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls.ListSelectionFullscreen
{
    public abstract class ListSelectionFullscreenItemViewModel
    {
        public abstract bool IsCategory { get; }
    }
}
