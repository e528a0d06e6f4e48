/*
 * Connects a signature item to the presenter. Save writes the captured image through the item's
 * filing assistant and stores the resulting file as the value, and Clear drops that value. Both
 * then call the value-changed callback. HasValue and SignatureStream read the stored value.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Signature;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;

public class SignatureBridge : Bridge, ISignatureQuerist, ISignatureMutator
{
    private readonly SignatureItem _item;
    private readonly Action _valueChangedAction;

    public SignatureBridge(SignatureItem item, Action valueChangedAction, IExceptionCatcher exceptionCatcher) : base(
        exceptionCatcher)
    {
        _item = item;
        _valueChangedAction = valueChangedAction;
    }

    public string Prompt() => _item.Prompt;

    public bool HasValue() => _item.Value is not null;

    /// <summary>
    /// Expects HasValue to be true, because it reads from the stored value.
    /// </summary>
    public Task<Stream> SignatureStream() => _item.Value.Read();

    public SignatureInstanceId InstanceIdentifier() => new(_item.Template.Identity.ToString());

    public Task Save(Func<Stream> stream) => AsyncTask(async () =>
    {
        var signatureItem = _item;
        var filingAssistant = _item.FilingAssistant;
        var filename = $"nc-signature-{_item.Template.Identity.ToString()}.jpeg";

        signatureItem.Value = await filingAssistant.CreateFile(filename, async writeStream =>
        {
            // The stream returned by the factory is disposed after copying. Rewinding it first
            // copies the whole image even if the caller left the position at its end.
            using var signatureStream = stream();
            signatureStream.Position = 0;
            await signatureStream.CopyToAsync(writeStream);
            await writeStream.FlushAsync();
        });

        _valueChangedAction();
    });

    public void Clear()
    {
        _item.Value = null;

        _valueChangedAction();
    }
}
