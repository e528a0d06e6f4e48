/*
 * Adapts a camera control's querist and mutator to the annotation interfaces, so annotation code
 * reads the image through Value and writes it back through Save.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls
{
    public class AnnotationCameraBridge :
        Presenter.Execution.Annotation.IAnnotationQuerist,
        Presenter.Execution.Annotation.IAnnotationMutator
    {
        private readonly ICameraQuerist _querist;
        private readonly ICameraMutator _mutator;

        public AnnotationCameraBridge(
            ICameraQuerist querist, 
            ICameraMutator mutator)
        {
            _querist = querist;
            _mutator = mutator;
        }

        public Task<Stream> Value() => _querist.Value();

        /// <summary>
        /// The file info is read from the querist at the moment of each save and passed to the
        /// mutator along with the new stream.
        /// </summary>
        public Task Save(Stream stream) => _mutator.Save(stream, _querist.GetFileInfo());

        /// <summary>
        /// Writer-based saving is not offered for camera content and throws NotSupportedException.
        /// </summary>
        public Task SaveWriter(Func<Stream, ValueTask> func) => throw new NotSupportedException();
    }
}
