using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
using System;
using System.IO;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Graphics
{
    /// <summary>
    /// Opens an image file as a read stream wrapped in a maybe. A missing file gives none; any
    /// exception is logged and also gives none. The caller owns the returned stream and must
    /// dispose it.
    /// </summary>
    public class StreamImageLoader : IImageLoader<Stream>
    {
        private readonly IExceptionCaughtLogger _logger;

        public StreamImageLoader(IExceptionCaughtLogger exceptionCaughtLogger)
        {
            _logger = exceptionCaughtLogger;
        }

        public IMaybe<Stream> Load(string path)
        {
            try
            {
                return LoadOrThrow(path);
            }
            catch (Exception ex)
            {
                _logger.Caught(ex);
                return Actually.No<Stream>();
            }
        }

        private IMaybe<Stream> LoadOrThrow(string path)
        {
            if (!File.Exists(path))
                return Actually.No<Stream>();

            var fileStream = File.OpenRead(path);
            return ((Stream) fileStream).ToSome();
        }
    }
}
