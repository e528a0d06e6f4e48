/*
 * Shrinks JPEG and PNG uploads with SkiaSharp by a fixed fraction chosen by the size mode.
 * ResizeFile copies the source stream into memory, decodes it and draws it scaled onto a new
 * surface. It then replaces the file's stream factory with one that encodes the result as JPEG at
 * quality 100. The same FileInputData instance is returned in every case, changed only when
 * resizing succeeds.
 */
using ElbeRix.Flow.Client.Presenter.Shared.FileProvider;
using SkiaSharp;
using ElbeRix.Flow.Client.Presenter;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

internal class FileResizerService : IFileResizer
{
    /// <summary>
    /// Compared ignoring case, so .JPG and .Png also count as resizable.
    /// </summary>
    private static readonly string[] SupportedImageTypes = [".jpg", ".jpeg", ".png"];
    private readonly IExceptionCaughtLogger _exceptionCaughtLogger;

    public FileResizerService(IExceptionCaughtLogger exceptionCaughtLogger)
    {
        _exceptionCaughtLogger = exceptionCaughtLogger;
    }

    public bool IsResizable(FileInputData file)
    {
        return SupportedImageTypes.Any(x => file.FileExtension.Equals(x, StringComparison.OrdinalIgnoreCase));
    }

    public async Task<FileInputData> ResizeFile(FileInputData file, FileSizeMode sizeMode)
    {
        // Original mode and any other extension return the input untouched before a stream is
        // opened.
        if (sizeMode == FileSizeMode.Original || !IsResizable(file)) return file;
        try
        {
            // Without a stream factory there is nothing to read, so the file is returned as is.
            if (!file.FileDirectStream.TryGetValue(out var mayBeStreamFunc)) return file;
            var stream = await mayBeStreamFunc();
            await using var memoryStream = new MemoryStream();
            await stream.CopyToAsync(memoryStream);
            // The copy leaves the memory stream at its end, so it is rewound before decoding reads
            // it.
            memoryStream.Position = 0;
            stream.Close();
            using var image = SKImage.FromEncodedData(memoryStream);
            // For example, a 1600 by 1200 image in Half mode becomes 800 by 600.
            var (width, height) = GetResizingSize(image.Width, image.Height, sizeMode);
            using var resizedImage = SKSurface.Create(new SKImageInfo(width, height, image.ColorType));
            using var paint = new SKPaint();
            paint.FilterQuality = SKFilterQuality.High;
            // Drawing into a rectangle of the target size scales the whole image to fit it. High
            // filter quality smooths the downscale.
            resizedImage.Canvas.DrawImage(image, new SKRect(0, 0, width, height), paint);
            resizedImage.Canvas.Flush();
            var output = resizedImage.Snapshot();
            // Encoding runs each time the factory is invoked, producing a new stream from the same
            // snapshot. The output is JPEG even for PNG input, and the file extension is left
            // unchanged.
            file.FileDirectStream = ((Func<Task<Stream>>)(() =>
                Task.FromResult(output.Encode(SKEncodedImageFormat.Jpeg, 100).AsStream()))).ToSome();
        }
        catch (Exception e)
        {
            //Nothing to do we just log the error
            _exceptionCaughtLogger.Caught(e);
        }

        return file;
    }

    private (int, int) GetResizingSize(int width, int height, FileSizeMode sizeMode)
    {
        // Original never reaches here because ResizeFile returns first. Any other unlisted mode
        // throws, and ResizeFile catches and logs the error.
        var low = sizeMode switch
        {
            FileSizeMode.Quarter => 0.25,
            FileSizeMode.Half => 0.5,
            FileSizeMode.ThreeQuarter => 0.75,
            _ => throw new ArgumentException("Invalid size mode"),
        };
        // The int cast truncates, so 999 pixels at a quarter gives 249.
        return ((int)(width * low), (int)(height * low));
    }
}
