namespace ElbeRix.Flow.Connector.Rest
{
    /// <summary>
    /// Marks an IRestApi call for the policy-injection logging handler; order is the handler's place
    /// in the call chain.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RestLogggingAttribute : Attribute
    {
        public RestLogggingAttribute(int order)
        {
            Order = order;
        }

        public int Order { get; }
    }
}
