/*
 * Describes one inbox: a Guid identifier, display fields and an optional list of executions, which
 * may be null rather than empty.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Dto.Inbox;

public class WebInboxConfigurationDto
{
    public Guid Identifier { get; set; }
    public string IconString { get; set; }
    public string Description { get; set; }
    public string Color { get; set; }
    public string Title { get; set; }
    public List<WebExecutionInfoDto>? WebExecutionInfos { get; set; }
}
