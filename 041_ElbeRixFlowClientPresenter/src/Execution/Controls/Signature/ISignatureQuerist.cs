/*
 * Supplies the prompt, whether a signature exists, its data as an awaited Stream, and an instance
 * id.
 */
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature
{
    public interface ISignatureQuerist
    {
        string Prompt();
        bool HasValue();
        Task<Stream> SignatureStream();
        SignatureInstanceId InstanceIdentifier();
    }
}
