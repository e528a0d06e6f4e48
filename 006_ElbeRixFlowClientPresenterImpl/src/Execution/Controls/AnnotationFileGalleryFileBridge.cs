/*
 * Adapts a file gallery file's querist and mutator to the annotation interfaces: Value opens the
 * file's stream, and both save forms replace the file's content through the mutator's Replace
 * overloads.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class AnnotationFileGalleryFileBridge :
        Presenter.Execution.Annotation.IAnnotationQuerist,
        Presenter.Execution.Annotation.IAnnotationMutator
    {
        private readonly IFileGalleryFileQuerist _querist;
        private readonly IFileGalleryFileMutator _mutator;

        public AnnotationFileGalleryFileBridge(IFileGalleryFileQuerist querist, IFileGalleryFileMutator mutator)
        {
            _querist = querist;
            _mutator = mutator;
        }

        public Task<Stream> Value() => _querist.FileStream();

        public Task Save(Stream stream) => _mutator.Replace(stream);

        /// <summary>
        /// Unlike the camera bridge, the writer callback is supported and is forwarded to the
        /// mutator as is.
        /// </summary>
        public Task SaveWriter(Func<Stream, ValueTask> func) => _mutator.Replace(func);
    }
}
