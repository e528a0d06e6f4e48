/*
 * Exposes a pinned step's icon, color and identifier by asking the querist on every read, with
 * nothing cached here.
 */
using System;
using JetBrains.Annotations;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class PinnedStepItem
    {
        [NotNull] private readonly IPinnedStepQuerist _querist;
        [NotNull] private readonly Func<IUserStepPresenter> _createPresenter;

        public PinnedStepItem([NotNull] IPinnedStepQuerist querist,
            [NotNull] Func<IUserStepPresenter> createPresenter)
        {
            _querist = querist;
            _createPresenter = createPresenter;
        }

        [NotNull] public string IconString => _querist.IconString();

        public ColorCode PinnedColorCode => _querist.PinnedColorCode();

        public PinnedStepId Id => _querist.Id();

        /// <summary>
        /// Each call runs the factory again; whether that yields a new presenter or a shared one
        /// depends on the factory passed in.
        /// </summary>
        [NotNull] public IUserStepPresenter CreatePresenter() => _createPresenter.Invoke();
    }
}
