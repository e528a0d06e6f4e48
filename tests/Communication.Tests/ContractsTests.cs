/*
 * Round-trips the communication contracts through the JSON serializer. It checks how request
 * parameters split between the query string and the headers, and that success and failure replies
 * survive serialization. Finally it turns a failure into a translated message.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;

namespace Communication.Tests;

public class ContractsTests
{
    private readonly JsonDotNetSerializer json = new();

    [Fact]
    public void RequestAndRepliesTravelAsClientsSendThem()
    {
        var sitting = Guid.NewGuid();
        var parameters = new Dictionary<string, string>
        {
            { "SITTING_KEY", sitting.ToShortGuid() },
            { QueryStringKeys.KEY_WITH_ARCHIVE, "true" },
        };
        // The same dictionary is split by key: WITH_ARCHIVE goes into the query string and
        // SITTING_KEY into the headers.
        Assert.Equal(["WITH_ARCHIVE"], parameters.ToQueryStringParameters().Keys);
        Assert.Equal(["SITTING_KEY"], parameters.ToHeadersParameters().Keys);

        var body = json.Serialize(new SharedCheckpoint { Title = "Step 2" });
        Assert.Equal("Step 2", json.Deserialize<SharedCheckpoint>(body).Title);

        // A void Okay reply, read back as a string response, carries the Ok text as its result.
        var ok = json.Deserialize<FlowServerResponse<string>>(json.Serialize(FlowServerVoidResponse.Okay()));
        Assert.True(ok.IsSuccess);
        Assert.Equal(FlowServerResponseStrings.Ok, ok.Result);

        // The failure converts implicitly to a string response. After the round trip only
        // WhenFailure runs: it looks up the reason's text and fills it with the failure's
        // arguments.
        FlowServerResponse<string> denied = ServerFailure.AccessDenied("anna");
        var reply = json.Deserialize<FlowServerResponse<string>>(json.Serialize(denied));
        string message = null;
        reply.WhenSuccess(_ => Assert.Fail("no result expected"))
             .WhenFailure(f => message = new Translations("en")[f.Reason](f.Arguments.ToArray()));
        Assert.True(reply.Failure.IsUserError);
        Assert.Equal("Access denied for user anna.", message);
    }
}
