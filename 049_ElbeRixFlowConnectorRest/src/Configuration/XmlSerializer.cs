namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// Which serializer writes and reads an operation's XML bodies.
    /// </summary>
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.1")]
    public enum XmlSerializer
    {
        [EnumMember] DataContractSerializer,
        [EnumMember] XmlSerializer,
        [EnumMember] CSharpSystemXmlSerializer
    }
}
