/*
 * Bundles a result stream with its MIME type, encoding and optional file name; disposing closes
 * the stream once.
 */
namespace ElbeRix.Connector.Application
{
    using System;
    using System.IO;
    using System.Text;

    public class CommandOutput : IDisposable
    {
        private bool _isDisposed;

        public Stream Stream { get; set; }

        public string MimeType { get; set; }

        public Encoding Encoding { get; set; }

        public string FileName { get; set; }

        public bool HasFileName
        {
            get { return !string.IsNullOrEmpty(this.FileName); }
        }

        public void Dispose()
        {
            // With no stream set, Dispose does nothing and leaves the flag false, so a stream
            // assigned later is still closed by a later Dispose.
            if (!this._isDisposed && this.Stream != null)
            {
                this.Stream.Close();
                this._isDisposed = true;
            }
        }
    }
}
