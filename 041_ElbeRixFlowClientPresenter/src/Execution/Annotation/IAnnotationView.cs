/*
 * Annotation view that takes a busy flag on initialize and on progress updates, and a deferred
 * stream factory on start.
 */
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Annotation
{
    public interface IAnnotationView
    {
        void Initialize(bool busy);
        Task Started(System.Func<Task<Stream>> value);
        void UpdateProcess(bool busy);
        void Close();
    }
}
