/*
 * Holds a signature image as a byte array. IsComplete is true only for a non-empty array. Output
 * wraps the bytes under the target key. SetPicture replaces the bytes with the contents of a
 * stream, and WaitFor sets IsBusy for the length of an awaited operation.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Client.Core.Services.Interfaces;
    using Common.Step.Controls;
    using Connector.Data;
    using Cirrious.CrossCore;

    public class SignatureViewModel : ControlViewModelBase
    {
        private readonly string target;
        private readonly IErrorService errorService;
        private byte[] value;
        private bool isBusy;

        public SignatureViewModel(Signature model)
        {
            errorService = Mvx.Resolve<IErrorService>();

            target = model.Target;
            Prompt = model.Prompt;
            Value = model.Value;
        }

        public string Prompt { get; private set; }

        public byte[] Value
        {
            get { return value; }
            set
            {
                this.value = value;
                RaisePropertyChanged(() => Value);
                RaisePropertyChanged(() => this.IsComplete);
            }
        }


        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public override bool IsComplete
        {
            get { return this.Value != null && this.Value.Length > 0; }
        }

        public override KeyValuePair<string, Trinket> Output
        {
            // With no signature, an empty array is sent instead of null.
            get { return new KeyValuePair<string, Trinket>(target, new BufferedBinaryStreamTrinket(this.Value ?? new byte[0])); }
        }

        private async Task SetPicture(Stream stream)
        {
            // Clearing first makes the control read as incomplete during the copy, and keeps it
            // cleared when the stream is null.
            Value = null;
            if (stream == null) return;

            var memoryStream = new MemoryStream();
            await stream.CopyToAsync(memoryStream);
            // ToArray returns a copy of everything written to the memory stream.
            Value = memoryStream.ToArray();
        }

        /// <summary>
        /// The finally block resets IsBusy even when the awaited task throws.
        /// </summary>
        private async Task WaitFor(Func<Task> taskFunc)
        {
            this.IsBusy = true;
            try
            {
                await taskFunc();
            }
            finally
            {
                this.IsBusy = false;
            }
        }
    }
}
