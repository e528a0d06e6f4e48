namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls
{
    /// <summary>
    /// The size a user picks for uploaded images when the file gallery asks for it
    /// (FileGalleryControl.UserDefinedSize); images are scaled down to about 500, 1080 or 1920 pixels.
    /// </summary>
    public enum UserDefinedImageSizeMode
    {
        Original,
        Low500,
        Medium1080,
        High1920
    }
}
