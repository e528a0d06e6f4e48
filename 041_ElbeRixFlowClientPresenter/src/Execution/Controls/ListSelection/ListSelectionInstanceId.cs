/*
 * Wraps a string id with value equality: two instances are equal when their Id strings match, the
 * hash code comes from Id, and ToString returns Id.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public class ListSelectionInstanceId
    {
        public ListSelectionInstanceId(string id)
        {
            Id = id;
        }

        public string Id { get; }
        
        public override bool Equals(object obj)
        {
            return obj is ListSelectionInstanceId instanceId && instanceId.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Id;
        }
    }
}
