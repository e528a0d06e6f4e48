/*
 * Combinable flags for annotatable file kinds; for example, Images | Pdfs is 3.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;

[Flags]
public enum AnnotationSupports
{
    None = 0,
    Images = 1,
    Pdfs = 2,
    Word = 4
}
