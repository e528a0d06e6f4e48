/*
 * Opens an image file as a read stream. It returns an empty maybe when the file does not exist, or
 * when opening throws, in which case the exception is logged. The opened stream is not closed
 * here; StreamImageResolver.Resolve disposes the stream it is given.
 */
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Graphics;

public class StreamImageLoader : IImageLoader<Stream?>
{
    private readonly IExceptionCaughtLogger _logger;

    public StreamImageLoader(IExceptionCaughtLogger exceptionCaughtLogger)
    {
        _logger = exceptionCaughtLogger;
    }

    public IMaybe<Stream?> Load(string path)
    {
        try
        {
            return LoadOrThrow(path);
        }
        catch (Exception e)
        {
            _logger.Caught(e);
            return Actually.No<Stream>();
        }
    }

    private IMaybe<Stream?> LoadOrThrow(string path)
    {
        if (!File.Exists(path))
        {
            return Actually.No<Stream>();
        }

        return File.OpenRead(path).ToSome<Stream?>();
    }
}
