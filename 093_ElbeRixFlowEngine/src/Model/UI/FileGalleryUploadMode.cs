/*
 * Says whether a file gallery allows no upload, one upload, or several.
 */
namespace ElbeRix.Flow.Engine.Model.UI
{
    public enum FileGalleryUploadMode
    {
        NoUpload = 0,
        SingleUpload = 1,
        MultipleUploads = 2
    } 
}
