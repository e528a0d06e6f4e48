/*
 * Initialize receives the table presenter to host and whether scanning is supported; Close ends
 * the fullscreen page.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Fullscreen
{
    public interface IGridFullscreenView
    {
        void Initialize(IGridTablePresenter tablePresenter, bool supportsScanning);
        void Close();
    }
}
