/*
 * Parses a link of the form "…execution/{id}/{base64 server}[/{user}][/executeOnly]?query" into an
 * immutable object. Path segments are taken between "execution/" and the '?'. The first segment
 * must be a 32-digit GUID and the second Base64 text of an absolute URI. The full URI must also
 * parse, because its query supplies Record. Any failed check makes Parse return an empty maybe.
 */
using ElbeRix.Flow.Client.Presenter.Login;
using ElbeRix.Framework.Util;
using System.Web;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc.Link
{
    public class ExecutionWebLink
    {
        private const string ExecutionPrefix = "execution/";
        /// <summary>
        /// Marks a link whose execution part sits after '#', in the fragment.
        /// </summary>
        private const string HashTagExecutionPrefix = "#execution/";
        private const string ExecuteOnly = "executeOnly";

        private ExecutionWebLink(string publicUserName, string serverAddress, Guid workflowId, IDictionary<string, string> record, bool executeOnly)
        {
            PublicUserName = publicUserName;
            ServerAddress = serverAddress;
            WorkflowId = workflowId;
            Record = record;
            IsExecuteOnly = executeOnly;
        }

        public string PublicUserName { get; }
        public string ServerAddress { get; }
        public Guid WorkflowId { get; }
        public bool IsExecuteOnly { get; }
        public IDictionary<string, string> Record { get; }

        /// <summary>
        /// Credential when a user segment was present, Anonymous when the name is empty.
        /// </summary>
        public UserType UserType => !string.IsNullOrEmpty(PublicUserName) ? UserType.Credential : UserType.Anonymous;

        private static string ConvertToParsableUri(string uri)
        {
            var hashIndex = uri.IndexOf(HashTagExecutionPrefix, StringComparison.CurrentCultureIgnoreCase);
            if (hashIndex > -1)
            {
                return uri.Remove(hashIndex, 1);
            }
            return uri;
        }

        public static IMaybe<ExecutionWebLink> Parse(string? uri)
        {
            if (string.IsNullOrEmpty(uri))
                return Actually.No<ExecutionWebLink>();

            var executionIndex = uri.IndexOf(ExecutionPrefix, StringComparison.InvariantCultureIgnoreCase);
            if (executionIndex < 0)
                return Actually.No<ExecutionWebLink>();

            var payloadStartIndex = executionIndex + ExecutionPrefix.Length;

            var questionMarkIndex = uri.FirstIndexWhere(x => x == '?');

            // A '?' at or before the payload start is ignored, and the payload then runs to the
            // end of the string.
            var payloadEndIndex = questionMarkIndex > payloadStartIndex ? questionMarkIndex : uri.Length;

            // Empty segments are dropped, so a trailing slash or "//" does not shift the positions
            // of later segments.
            var payload = uri
                .Substring(payloadStartIndex, payloadEndIndex - payloadStartIndex)
                .Split('/')
                .Where(x => !string.IsNullOrEmpty(x))
                .ToArray();

            if (payload.Length < 2)
                return Actually.No<ExecutionWebLink>();

            // Format "N" is 32 hex digits with no dashes.
            if (payload[0].Length != 32 || !Guid.TryParseExact(payload[0], "N", out var workflowId))
                return Actually.No<ExecutionWebLink>();

            if (!ParseServerAddress(payload[1]).TryGetValue(out var serverAddress))
                return Actually.No<ExecutionWebLink>();

            // This needs an absolute URI, so a bare "execution/…" string fails here even when its
            // payload is valid.
            if (!Uri.TryCreate(ConvertToParsableUri(uri), UriKind.Absolute, out var realUri))
                return Actually.No<ExecutionWebLink>();

            var queryParameter = HttpUtility.ParseQueryString(realUri.Query);
            // Entries with a null name or value are skipped and values pass through UrlDecode.
            // Names are unique in the collection, so ToDictionary cannot hit a duplicate.
            var inputs = queryParameter
                .AllKeys
                .Where(x => x != null && queryParameter[x] != null)
                .Select(x => new KeyValuePair<string, string>(x, HttpUtility.UrlDecode(queryParameter[x])))
                .ToDictionary(x => x.Key, x => x.Value);


            // Segment cases: with two segments the link is anonymous and not execute-only. A third
            // segment equal to "executeOnly" (case-sensitive) makes it anonymous and execute-only,
            // and later segments are ignored. Otherwise the third segment is the URL-decoded user
            // name, and a fourth segment sets execute-only only if it equals "executeOnly"
            // exactly.
            if (payload.Length == 2)
                return Actually.Yes(new ExecutionWebLink(string.Empty, serverAddress, workflowId, inputs, false));

            if (payload[2].Equals(ExecuteOnly))
                return Actually.Yes(new ExecutionWebLink(string.Empty, serverAddress, workflowId, inputs, true));

            if (payload.Length == 3)
                return Actually.Yes(new ExecutionWebLink(HttpUtility.UrlDecode(payload[2]), serverAddress, workflowId, inputs, false));

            return Actually.Yes(new ExecutionWebLink(HttpUtility.UrlDecode(payload[2]), serverAddress, workflowId, inputs, payload[3].Equals(ExecuteOnly, StringComparison.InvariantCulture)));
        }

        private static IMaybe<string> ParseServerAddress(string encodedServerAddress)
        {
            if (ConvertFromBase64(encodedServerAddress).TryGetValue(out var rawServerAddress)
                && Uri.TryCreate(rawServerAddress, UriKind.Absolute, out var serverAddressUri))
            {
                return Actually.Yes(serverAddressUri.ToString());
            }

            return Actually.No<string>();
        }

        /// <summary>
        /// Blank input, or text that is not valid Base64, gives an empty maybe. The decoded bytes
        /// are read as UTF-8.
        /// </summary>
        private static IMaybe<string> ConvertFromBase64(string? base64)
        {
            if (string.IsNullOrWhiteSpace(base64))
                return Actually.No<string>();

            try
            {
                var data = Convert.FromBase64String(base64);
                return System.Text.Encoding.UTF8.GetString(data).ToMaybeIfNotEmpty();
            }
            catch { return Actually.No<string>(); }
        }
    }
}
