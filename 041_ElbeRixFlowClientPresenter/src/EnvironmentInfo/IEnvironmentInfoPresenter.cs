/*
 * Commands of the environment-info page: initialization first, then a started step that delivers
 * the QR code.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.EnvironmentInfo
{
    public interface IEnvironmentInfoPresenter<TBitmap> : IPagePresenter<IEnvironmentInfoView<TBitmap>>
    {
        IStartableCommand OnInitialize { get; }
        IUICommand OnStarted { get; }
    }
}
