/*
 * Keeps in memory which pinned step is active, or none, and a half-size flag that starts false.
 */
using JetBrains.Annotations;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class PinnedStepMemory : IPinnedStepMemory
    {
        [NotNull] private IMaybe<PinnedStepId> _current = Actually.No<PinnedStepId>();
        private bool _halfSize = false;

        [NotNull] public IMaybe<PinnedStepId> GetActivePinnedStep() { return _current; }

        public bool GetPinnedStepSize() { return _halfSize; }

        public void PutActivePinnedStep(PinnedStepId id) { _current = id.ToSome<PinnedStepId>(); }
        public void PutNoActivePinnedStep() { _current = Actually.No<PinnedStepId>(); }
        /// <summary>
        /// Flips the flag rather than setting it, so two calls restore the previous size and a
        /// caller must know the current value.
        /// </summary>
        public void PutPinnedStepSize() { _halfSize = !_halfSize; }
    }
}
