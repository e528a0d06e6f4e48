/*
 * Wraps a Guid as a pinned step identifier that converts implicitly to and from Guid, and
 * compares, hashes and prints exactly as the wrapped Guid does, while values of any other type, a
 * boxed Guid included, never compare equal.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// A pinned step identifier
    /// </summary>
    public readonly struct PinnedStepId
    {
        private readonly Guid _id;
        public PinnedStepId(Guid id) { _id = id; }
        public static implicit operator PinnedStepId(Guid id) => new PinnedStepId(id);

        public static implicit operator Guid(PinnedStepId stepId) => stepId._id;

        public override bool Equals(object obj) => obj is PinnedStepId && ((PinnedStepId)obj)._id == _id;
        public override int GetHashCode() => _id.GetHashCode();
        public override string ToString() => _id.ToString();
    }
}
