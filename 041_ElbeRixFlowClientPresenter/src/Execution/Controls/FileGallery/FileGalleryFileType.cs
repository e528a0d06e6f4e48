/*
 * Picture equals Image (0) and Unknown equals Document (1), so either pair cannot appear as two
 * switch case labels.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery
{
    public enum FileGalleryFileType
    {
        Image,
        Document,
        Picture = Image,
        Unknown = Document
    }
}
