/*
 * Checks that an execution link whose query has a bare flag next to a key=value pair still parses
 * with its workflow id.
 */
using System.Text;
using ElbeRix.Flow.Client.SharedWebComponents.Misc.Link;
using ElbeRix.Framework.Util;

namespace WebClient.Tests;

public class ExecutionWebLinkTests
{
    [Fact]
    public void ParsesALinkWhoseQueryHasAParameterWithoutValue()
    {
        var workflowId = Guid.NewGuid();
        var server = Convert.ToBase64String(Encoding.UTF8.GetBytes("https://flow.example/"));

        // The bare flag debug yields no record entry, so Record holds only the name pair.
        var link = ExecutionWebLink.Parse($"https://web.example/#execution/{workflowId:N}/{server}?debug&name=Ada");

        Assert.True(link.TryGetValue(out var parsed));
        Assert.Equal(workflowId, parsed.WorkflowId);
        Assert.Equal("Ada", Assert.Single(parsed.Record).Value);
    }
}
