/*
 * Requests packing of the suitcase with the given identifier. It supplies extra credentials,
 * connector authentication details, an access token and whether SQLite tables are allowed; neither
 * list is initialized.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Authentication;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedSuitcasePackingRequest
    {
        public Guid SuitcaseIdentifier { get; set; }

        public List<SharedExternalCredential> AdditionalCredentials { get; set; }
        public List<SharedConnectorAuthenticationInfo> ConnectorAuthenticationInfos { get; set; }
        public bool AllowSQLiteTables { get; set; }
        public string AccessToken { get; set; }
    }
}
