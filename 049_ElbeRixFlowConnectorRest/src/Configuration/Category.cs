/*
 * Serializable named category that can nest under a parent; ExtensionData keeps unknown members
 * across a round trip.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration;

[DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
public class Category : IExtensibleDataObject
{
    [DataMember]
    public string? Name { get; set; }

    [DataMember]
    public Category? ParentCategory { get; set; }

    public ExtensionDataObject? ExtensionData { get; set; }
}
