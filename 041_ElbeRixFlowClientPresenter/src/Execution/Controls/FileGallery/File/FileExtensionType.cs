/*
 * Classifies a gallery file by extension, with Unknown as the default value 0.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File
{
    public enum FileExtensionType
    {
        Unknown,
        Doc,
        Docx,
        Pdf,
        Image,
    }
}
