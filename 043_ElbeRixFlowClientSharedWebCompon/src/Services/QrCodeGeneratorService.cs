/*
 * Encodes a string as a square QR code with ZXing, paints the matrix into a SkiaSharp bitmap and
 * returns it as base64 PNG text. The work runs as a thread-pool task. The last input and output
 * are kept, so an immediate repeat of the same value returns the stored string without encoding
 * again.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.EnvironmentInfo;
using SkiaSharp;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace ElbeRix.Flow.Client.SharedWebComponents.Services;

public class QrCodeGeneratorService : IQrCodeGenerator<string>
{
    private readonly int _sideLength;
    
    // Reuse generated code for repeated generate calls to save computation power.
    private string _latestGenerate = string.Empty;
    private string _latestQrCode = string.Empty;

    public QrCodeGeneratorService(int sideLength)
    {
        _sideLength = sideLength;
    }

    public async Task<string> Generate(string value)
    {
        // It may take some time to generate the code, so we run it in a background task to avoid blocking the main thread.
        return await Task.Run(() => GenerateSynchronously(value));
    }

    private string GenerateSynchronously(string value)
    {
        // The cache key includes the side length, for example "abc-200-200", and the stored image
        // is reused only when it is not blank.
        if (ToCodeName(value).Equals(_latestGenerate) && !string.IsNullOrWhiteSpace(_latestQrCode))
        {
            return _latestQrCode;
        }
        
        var writer = new QRCodeWriter();
        BitMatrix bitMatrix = writer.encode(value, BarcodeFormat.QR_CODE, _sideLength, _sideLength);
        _latestGenerate = ToCodeName(value);
        return ToBase64String(bitMatrix);
    }

    private string ToCodeName(string value)
    {
        return $"{value}-{_sideLength}-{_sideLength}";
    }
    
    private string ToBase64String(BitMatrix matrix)
    {
        // Rgb565 with opaque alpha is enough because only black and white pixels are drawn.
        SKBitmap bitmap = new SKBitmap(matrix.Width, matrix.Height, SKColorType.Rgb565, SKAlphaType.Opaque);
        for (int x = 0; x < matrix.Width; x++)
        {
            for (int y = 0; y < matrix.Height; y++)
            {
                // Each set cell becomes a black pixel and every other cell a white one, one pixel
                // per matrix cell at the requested size.
                bitmap.SetPixel(x, y, matrix[x, y] ? SKColors.Black : SKColors.White);
            }
        }
        using MemoryStream bitmapStream = new MemoryStream();
        bitmap.Encode(bitmapStream, SKEncodedImageFormat.Png, 95);
        _latestQrCode = Convert.ToBase64String(bitmapStream.ToArray());
        return _latestQrCode;
    }
}
