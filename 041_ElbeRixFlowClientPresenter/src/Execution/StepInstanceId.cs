using System;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// A unique step instance identifier.
    /// </summary>
    public readonly struct StepInstanceId
    {
        /// <summary>
        /// An empty id means no value, so HasValue is false for both Null and a null string.
        /// </summary>
        public static StepInstanceId Null { get; } = new StepInstanceId("");
        private readonly string _id;

        public StepInstanceId(string id)
        {
            _id = id;
        }

        public static implicit operator StepInstanceId(Guid id) => new StepInstanceId(id.ToString());

        public bool HasValue() => !string.IsNullOrEmpty(_id);
        public override string ToString() => _id;
        public override bool Equals(object obj) => obj is StepInstanceId && ((StepInstanceId)obj)._id == _id;
        /// <summary>
        /// A default instance holds a null string, which hashes to zero.
        /// </summary>
        public override int GetHashCode() => _id?.GetHashCode() ?? 0;
    }
}
