/*
 * Defines the stored model of logged HTTP exchanges. An abstract log entry owns one request
 * record, an optional response record, optional workflow details, and collections of tags and
 * parameters. Each dependent type points back through a non-nullable LogEntryId key and a LogEntry
 * navigation, so every dependent row belongs to exactly one entry. Partner is kept only in memory,
 * while PartnerId is the value that gets stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Elberix.Connector.Service.Core.Areas.Partner.Model;

namespace Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.DBModel;

public abstract class LogEntryBase
{
    public Guid Id { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public string HttpMethod { get; set; }
    public int HttpStatusCode { get; set; }
    public Guid ConfigurationId { get; set; }
    public Guid CorrelationId { get; set; }
    public string GetRequest { get; set; }
    public virtual HttpRequestLog Request { get; set; }
    /// <summary>
    /// Nullable, so an entry can exist with no response record at all.
    /// </summary>
    public virtual HttpResponseLog? Response { get; set; }
    /// <summary>
    /// NotMapped means this is never written or loaded. Only PartnerId is stored, and Partner holds
    /// whatever code assigns to the in-memory object.
    /// </summary>
    [NotMapped]
    public IPartner Partner { get; set; }
    public Guid PartnerId { get; set; }
    public string? FlowUser { get; set; }
    public virtual ICollection<Tag> Tags { get; set; }
    public bool RequestFailed { get; set; }
    public string? ErrorMessage { get; set; }
    /// <summary>
    /// MaxLength caps this at 250 characters, and Entity Framework uses that as the column size.
    /// </summary>
    [MaxLength(250)]
    public string? StepName { get; set; }
    public virtual WorkflowDetails? WorkflowDetails { get; set; }
    /// <summary>
    /// Starts as an empty list so parameters can be added to a new entry without a null check.
    /// </summary>
    public virtual ICollection<Parameter> Parameters { get; set; } = new List<Parameter>();
}

public class Tag
{
    public Guid Id { get; set; }
    public Guid LogEntryId { get; set; }
    public virtual LogEntryBase LogEntry { get; set; }
    public string TagName { get; set; }
}

public class HttpRequestLog
{
    public Guid Id { get; set; }
    [Compressed]
    public string? RequestData { get; set; }
    public Guid LogEntryId { get; set; }
    public virtual LogEntryBase LogEntry { get; set; }
    public Dictionary<string, string> Headers { get; set; } = new();
}

public class HttpResponseLog
{
    public Guid Id { get; set; }
    [Compressed]
    public string? ResponseData { get; set; }
    public Guid LogEntryId { get; set; }
    public virtual LogEntryBase LogEntry { get; set; }
    public Dictionary<string, string> Headers { get; set; } = new();
}

public class Parameter
{
    public Guid Id { get; set; }
    public Guid LogEntryId { get; set; }
    public string Name { get; set; }
    public string Value { get; set; }
    public virtual LogEntryBase LogEntry { get; set; }
}

public class WorkflowDetails
{
    public Guid Id { get; set; }
    public Guid LogEntryId { get; set; }
    public string WorkflowId { get; set; }
    public string WorkflowVersion { get; set; }
    public string StepIdentifier { get; set; }
    public string StepName { get; set; }
    public virtual LogEntryBase LogEntry { get; set; }
}
