/*
 * Lists how a file gallery handles uploads: none, a single upload or multiple uploads.
 */
namespace ElbeRix.Flow.Engine.Model.UI
{
    public enum FileGalleryUploadMode
    {
        NoUpload,
        SingleUpload,
        MultipleUploads
    }
}
