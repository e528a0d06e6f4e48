/*
 * Persists an annotation asynchronously, either from a ready stream or through a callback that
 * writes into a stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Annotation
{
    public interface IAnnotationMutator
    {
        Task Save(Stream stream);
        Task SaveWriter(System.Func<Stream, ValueTask> func);
    }
}
