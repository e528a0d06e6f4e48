namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    /// <summary>A view that takes a scanned barcode (the focused one, or the first enabled one, gets it).</summary>
    public interface IBarCodeHandler
    {
        void OnBarcodeScanned(string text);
    }

    public delegate void BarcodeScannedEventHandler(object sender, BarcodeScannedEventArgs e);
}
