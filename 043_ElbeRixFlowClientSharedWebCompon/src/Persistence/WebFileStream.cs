/*
 * A FileStream that runs a caller-supplied callback on its first dispose, whether through Dispose
 * or DisposeAsync, before the base stream is disposed.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.SharedWebComponents.Persistence
{
    public class WebFileStream : FileStream
    {
        private bool _disposed;
        private readonly Action _dispose;

        public WebFileStream(Action dispose, string path, FileMode mode, FileAccess access, FileShare share) : base(path, mode, access, share)
        {
            _dispose = dispose;
        }

        protected override void Dispose(bool disposing)
        {
            // The flag keeps the callback from running twice when both dispose paths are reached.
            if (!_disposed)
            {
                _dispose();
                _disposed = true;
            }

            base.Dispose(disposing);
        }

        public override ValueTask DisposeAsync()
        {
            if (!_disposed)
            {
                _dispose();
                _disposed = true;
            }

            return base.DisposeAsync();
        }
    }
}
