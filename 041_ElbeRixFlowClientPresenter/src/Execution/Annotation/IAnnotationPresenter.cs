/*
 * Presenter for an annotation page, enrolled with an IAnnotationView, with commands to initialize,
 * react to the start and save.
 */
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Annotation
{
    public interface IAnnotationPresenter : IPagePresenter<IAnnotationView>
    {
        IStartableCommand OnInitialize { get; }
        IUICommand OnStarted { get; }
        /// <summary>
        /// OnSave receives a function that yields the stream on demand; OnSaveWriter instead
        /// receives a callback that writes into a stream.
        /// </summary>
        UICommand<System.Func<Task<Stream>>> OnSave { get; }
        UICommand<System.Func<Stream, ValueTask>> OnSaveWriter { get; }
    }
}
