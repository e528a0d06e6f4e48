using System;
using JetBrains.Annotations;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// A control group identifier with some useful parameters
    /// </summary>
    public readonly struct IdentifiedControlGroup
    {
        /// <summary>
        /// Pairs a control group with its id and with its position among the other control groups.
        /// </summary>
        public IdentifiedControlGroup(Guid id, [NotNull] IControlGroup controlGroup, int index)
        {
            Id = id;
            ControlGroup = controlGroup;
            Index = index;
        }

        /// <summary>
        /// The control group identifier
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// The control group that's identified by <see cref="Id"/>.
        /// </summary>
        [NotNull] public IControlGroup ControlGroup { get; }

        /// <summary>
        /// What index the control group is located at relative to the other control groups.
        /// </summary>
        public int Index { get; }
    }
}
