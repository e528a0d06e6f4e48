/*
 * Request to run a workflow from the portal. It carries login, password and access token, sitting
 * key, workflow identity, table data, language, named input values and external credentials.
 */
using ElbeRix.Flow.Communication.DC.Authentication;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Portal
{
  public class SharedPortalWorkflowExecution
  {
    public string Login { get; set; }

    public string Password { get; set; }

    public Guid SittingKey { get; set; }

    public Guid WorkflowIdentity { get; set; }

    public string TableData { get; set; }

    public string LanguageCode { get; set; }

    public Dictionary<string, string> Input { get; set; }

    public IEnumerable<SharedExternalCredential> ExternalCredentials { get; set; }

    public string AccessToken { get; set; }
  }
}
