namespace ElbeRix.Flow.Communication.DC
{
    /// <summary>
    /// Defines the supported authentication protocols for a connector.
    /// </summary>
    public enum SharedClientAuthDefinitionType
    {
        /// <summary>
        /// No autenthication
        /// </summary>
        None, 
        /// <summary>
        /// Basic protocol supported
        /// </summary>
        Basic,
        /// <summary>
        /// OAuth 2.0 protocol supported
        /// </summary>
        OAuth2,
        /// <summary>
        /// OpenID Connect protocol
        /// </summary>
        OpenId,
        Connector,
        Cloud,
        WellknownFlowConfigIssuer,
        WellknownFlowConfigCredentialType
    }    
}
