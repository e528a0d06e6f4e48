/*
 * Drives an annotation page that saves edited content, either as a ready stream or through a
 * writer callback. Both save commands lead into one Save routine. It marks the presenter busy,
 * lets the mutator persist the data, and clears the busy flag in a finally block. It then
 * publishes a notification and asks the view to close. Initialize reports the current busy state,
 * and Started hands the querist's value to the view.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Annotation
{
    public class AnnotationPresenter : PagePresenter<IAnnotationView>, IAnnotationPresenter
    {
        /// <summary>
        /// Kept as a field so that a view which initializes during a save gets true from
        /// Initialize.
        /// </summary>
        private bool _busyProcessing;
        private readonly IAnnotationQuerist _querist;
        private readonly IAnnotationMutator _mutator;
        private readonly IPublisher _publisher;

        public AnnotationPresenter(IAnnotationQuerist querist, IAnnotationMutator mutator, IPublisher publisher)
        {
            _querist = querist;
            _mutator = mutator;
            _publisher = publisher;

            OnInitialize = new ActionStartableCommand(Initialize);
            OnStarted = new UICommand(Started);
            OnSave = new UICommand<Func<Task<Stream>>>(SaveStream);
            OnSaveWriter = new UICommand<Func<Stream, ValueTask>>(SaveWriter);
        }

        public IStartableCommand OnInitialize { get; }
        public IUICommand OnStarted { get; }
        public UICommand<Func<Task<Stream>>> OnSave { get; }
        public UICommand<Func<Stream, ValueTask>> OnSaveWriter { get; }

        private void Initialize() =>
            View.Post(view => view.Initialize(_busyProcessing));

        private Task Started()
        {
            View.Post(v => v.Started(_querist.Value));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Left side of the Either: the presenter awaits the stream itself and passes it to the
        /// mutator's Save.
        /// </summary>
        private Task SaveStream(Func<Task<Stream>> func) =>
            Save(new Either<Func<Task<Stream>>, Func<Stream, ValueTask>>(func));

        /// <summary>
        /// Right side of the Either: the callback goes unchanged to the mutator's SaveWriter.
        /// </summary>
        private Task SaveWriter(Func<Stream, ValueTask> func) =>
            Save(new Either<Func<Task<Stream>>, Func<Stream, ValueTask>>(func));

        private async Task Save(IEither<Func<Task<Stream>>, Func<Stream, ValueTask>> either)
        {
            UpdateBusyStatus(true);
            try
            {
                await either.Match(
                    async streamFunc =>
                    {
                        var stream = await streamFunc();
                        await _mutator.Save(stream);
                        // The stream is closed only after a successful save. If the save throws, the
                        // stream stays open and Publish and Close below are skipped.
                        stream.Close();
                    },
                    async writerFunc => await _mutator.SaveWriter(writerFunc));
            }
            finally
            {
                // Runs whether or not the save throws, so the busy indicator is always cleared.
                UpdateBusyStatus(false);
            }
            _publisher.Publish();
            View.Post(v => v.Close());
        }

        /// <summary>
        /// The posted lambda reads the field when it runs, not when it is posted.
        /// </summary>
        private void UpdateBusyStatus(bool status)
        {
            _busyProcessing = status;
            View.Post(v => v.UpdateProcess(_busyProcessing));
        }
    }
}
