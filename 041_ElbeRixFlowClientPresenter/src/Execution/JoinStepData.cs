/*
 * Pairs the querist and mutator of a join step into one object, holding both exactly as given to
 * the constructor.
 */
using JetBrains.Annotations;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class JoinStepData
    {
        [NotNull] public IJoinStepQuerist Querist { get; }
        [NotNull] public IJoinStepMutator Mutator { get; }

        public JoinStepData([NotNull] IJoinStepQuerist querist, [NotNull] IJoinStepMutator mutator)
        {
            Querist = querist;
            Mutator = mutator;
        }
    }
}
