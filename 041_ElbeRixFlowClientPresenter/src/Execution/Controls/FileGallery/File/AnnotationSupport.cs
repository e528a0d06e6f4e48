/*
 * Flags naming which file kinds can be annotated, combinable with bitwise operators.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File
{
    using System;

    [Flags]
    public enum AnnotationSupport
    {
        None = 0,
        Images = 1 << 0,
        Pdfs = 1 << 1,
        Word = 1 << 2,
        /// <summary>
        /// Supported equals Images (1), so Supported &amp; Pdfs is 0 and Supported.HasFlag(Word) is
        /// false.
        /// </summary>
        Supported = Images
    }
}
