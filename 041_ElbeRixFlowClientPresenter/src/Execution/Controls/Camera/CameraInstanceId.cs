/*
 * Wraps a string id as a value object, so two instances are equal when their Id strings match.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Camera
{
    public class CameraInstanceId
    {
        public CameraInstanceId(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public override bool Equals(object obj) => obj is CameraInstanceId c && c.Id == Id;

        /// <summary>
        /// A null Id makes this throw.
        /// </summary>
        public override int GetHashCode() => Id.GetHashCode();

        public override string ToString() => Id;
    }
}
