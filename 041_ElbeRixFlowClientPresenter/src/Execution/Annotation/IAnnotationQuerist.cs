/*
 * Reads the current annotation content asynchronously as a stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Annotation
{
    public interface IAnnotationQuerist
    {
        Task<Stream> Value();
    }
}
