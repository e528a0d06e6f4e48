namespace Elberix.Flow.Studio.Common.Model
{
    /// <summary>
    /// A saved server of the login form's list.
    /// </summary>
    public class ServerModel
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public bool LastUsed { get; set; }

        public override string ToString() => Name;
    }
}
