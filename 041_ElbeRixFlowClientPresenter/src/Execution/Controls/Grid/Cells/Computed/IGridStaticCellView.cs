/*
 * Initialize takes title and text; UpdateText later replaces only the text.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed
{
    public interface IGridStaticCellView
    {
        void Initialize(string title, string text);
        void UpdateText(string text);
    }
}
