/*
 * Models a JSON-only batch response: one result per transaction, a flag for whether processing was
 * terminated, and counts of successful and failed transactions.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Rest.M3.Model;

public class MIV2JsonResponse
{
    [JsonProperty("results")]
    public List<MIV2ResultBody> MIV2Results { get; set; }
    
    [JsonProperty("wasTerminated")]
    public bool WasTerminated { get; set; }
    
    /// <summary>
    /// The key is matched exactly as spelled here.
    /// </summary>
    [JsonProperty("nrOfSuccessfullTransactions")]
    public int NrOfSuccessfullTransactions { get; set; }
    
    [JsonProperty("nrOfFailedTransactions")]
    public int NrOfFailedTransactions { get; set; }
}

/// <summary>
/// One transaction's outcome, where the error details are plain string fields rather than a nested
/// error object.
/// </summary>
public class MIV2ResultBody
{
    [JsonProperty("transaction")]
    public string Transaction { get; set; }
    
    /// <summary>
    /// Each row is a dictionary from field name to value, unlike the NameValue lists used by
    /// MIRecord.
    /// </summary>
    [JsonProperty("records")]
    public List<Dictionary<string, string>> Records { get; set; }
    
    [JsonProperty("errorMessage")]
    public string ErrorMessage { get; set; }
    
    [JsonProperty("errorType")]
    public string ErrorType { get; set; }
    
    [JsonProperty("errorCode")]
    public string ErrorCode { get; set; }
    
    [JsonProperty("errorCfg")]
    public string ErrorCfg { get; set; }
    
    [JsonProperty("errorField")]
    public string ErrorField { get; set; }
}
