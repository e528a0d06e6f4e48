/*
 * Saves a signature asynchronously from a stream factory, or clears it synchronously.
 */
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature
{
    public interface ISignatureMutator
    {
        Task Save(System.Func<Stream> stream);
        void Clear();
    }
}
