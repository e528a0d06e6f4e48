using JetBrains.Annotations;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// A Querist and a Mutator for <see cref="UserStepPresenter"/>.
    /// </summary>
    public class UserStepData
    {
        /// <summary>
        /// Groups the querist and mutator that a user step presenter needs.
        /// </summary>
        public UserStepData([NotNull] IUserStepQuerist querist, [NotNull] IUserStepMutator mutator)
        {
            Querist = querist;
            Mutator = mutator;
        }

        [NotNull] public IUserStepQuerist Querist { get; }

        [NotNull] public IUserStepMutator Mutator { get;  }
    }
}
