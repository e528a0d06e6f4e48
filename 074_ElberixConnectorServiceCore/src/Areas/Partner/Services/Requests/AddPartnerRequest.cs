using System;
using System.Runtime.Serialization;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;

/// <summary>
/// For an add, the inherited PartnerId goes unused next to the optional Id here.
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class AddPartnerRequest : PartnerOperationRequest
{
    /// <summary>
    /// Guid representing the id of the integration partner
    /// </summary>
    [DataMember]
    public Guid? Id { get; set; }

    /// <summary>
    /// Name of the integration partner
    /// </summary>
    [DataMember]
    public string Name { get; set; }
    
    /// <summary>
    /// Version of integration
    /// </summary>
    [DataMember]
    public string Version { get; set; }
    
    /// <summary>
    /// Tags of the integration partners
    /// </summary>
    [DataMember]
    public PartnerTag[] PartnerTags { get; set; }

    /// <summary>
    /// HTTP API integration settings
    /// </summary>
    [DataMember]
    public HttpApiIntegration HttpApiIntegration { get; set; }

    /// <summary>
    /// HTTP Poll integration settings
    /// </summary>
    [DataMember]
    public HttpPollIntegration HttpPollIntegration { get; set; }
}

/// <summary>
/// One entry of HttpApiIntegration.BaseUris, which can be switched on or off on its own.
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class HttpBaseUri
{
    /// <summary>
    /// Bool representing if the base URI is enabled or not
    /// </summary>
    [DataMember]
    public bool Enabled { get; set; }

    /// <summary>
    /// Base URI of the HTTP API interface
    /// </summary>
    [DataMember]
    public string Uri { get; set; }
}

[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class HttpPollIntegration
{
    /// <summary>
    /// Bool representing if the HTTP poll is enabled or not
    /// </summary>
    [DataMember]
    public bool Enabled { get; set; }
        
    /// <summary>
    /// The path to which an integration partner can send HttpPoll packages
    /// </summary>
    [DataMember]
    public string RegistrationEndpoint { get; set; }        
        
    /// <summary>
    /// The username that partner must use when performing HttpPoll
    /// </summary>
    [DataMember]
    public string Username { get; set; }
        
    /// <summary>
    /// The password that partner must use when performing HttpPoll
    /// </summary>
    [DataMember]
    public string Password { get; set; }
}

/// <summary>
/// Groups the API settings with the two authentication directions, one property for each direction.
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class HttpApiIntegration 
{
    /// <summary>
    /// Bool representing if the HTTP API interface is enabled or not
    /// </summary>
    [DataMember]
    public bool Enabled { get; set; }

    /// <summary>
    /// URI:s of the HTTP API interface
    /// </summary>
    [DataMember]
    public HttpBaseUri[] BaseUris { get; set; } = Array.Empty<HttpBaseUri>();

    /// <summary>
    /// Authentication data specifying how the integration partner should authenticate against the partner service
    /// </summary>
    [DataMember]
    public ServiceToPartnerAuthentication ServiceToPartnerAuthentication { get; set; }
    
    /// <summary>
    /// Authentication data specifying how the partner service should authenticate against the integration partner
    /// </summary>
    [DataMember]
    public PartnerToServiceAuthentication PartnerToServiceAuthentication { get; set; }       
}

/// <summary>
/// Holds one optional member for each supported scheme.
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class PartnerToServiceAuthentication
{
    /// <summary>
    /// Info about how to authenticate using username authorization
    /// </summary>
    [DataMember]
    public UsernameAuthorization UsernameAuthorization { get; set; }
    
    /// <summary>
    /// Info about how to authenticate using ApiKey
    /// </summary>
    [DataMember]
    public ApiKeyAuthorization ApiKeyAuthorization { get; set; }
    
    /// <summary>
    /// Info about how to authenticate using implicit authorization
    /// </summary>
    [DataMember]
    public ImplicitAuthorization ImplicitAuthorization { get; set; }
}
        
/// <summary>
/// Has no fields; only its presence is meaningful.
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class ImplicitAuthorization
{
}


[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class UsernameAuthorization
{
    /// <summary>
    /// Username
    /// </summary>
    [DataMember]
    public string User { get; set; }
        
    /// <summary>
    /// Password
    /// </summary>
    [DataMember]
    public string Password { get; set; }
        
    /// <summary>
    /// Domain
    /// </summary>
    [DataMember]
    public string Domain { get; set; }
}

/// <summary>
/// The key value is carried in plain text inside the message.
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class ApiKeyAuthorization
{
    /// <summary>
    /// Name of the header containing the API-Key
    /// </summary>
    [DataMember]
    public string KeyName { get; set; }
        
    /// <summary>
    /// Location of where the API-Key should be sent (Http Header only for now)
    /// </summary>
    [DataMember]
    public ApiKeyLocation Location { get; set; }

    /// <summary>
    /// The value of the API-Key that should be put in the header when calling each API
    /// </summary>
    [DataMember]
    public string Key { get; set; }        
}
   
/// <summary>
/// Unlike PartnerToServiceAuthentication, this has no implicit option.
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class ServiceToPartnerAuthentication 
{
    /// <summary>
    /// Info about how to authenticate using username authorization
    /// </summary>
    [DataMember]
    public UsernameAuthorization UsernameAuthorization { get; set; }
    
    /// <summary>
    /// Info about how to authenticate using ApiKey
    /// </summary>
    [DataMember]
    public ApiKeyAuthorization ApiKeyAuthorization { get; set; }
}

/// <summary>
/// A null Id marks a tag that has no id yet.
/// </summary>
[DataContract(Namespace = "http://elberix.se/connector/service/partner/1.0", IsReference = true)]
public class PartnerTag
{
    [DataMember]
    public Guid? Id { get; set; }
        
    [DataMember]
    public string Tag { get; set; }
}
