/*
 * Turns one recorded HTTP request and response into a YAML simlet and writes it to disk.
 * GenerateSimlet builds nested dictionaries: request conditions from method, path, body and query
 * parameters, and a response stub from status, headers, body and a fixed latency. It serializes
 * these after a document marker. SaveSimletToFile gets both halves from an ICanBeSimlet and
 * derives a folder from the URL path plus a hash of the query or body. It then writes simlet.yaml
 * into that folder.
 */
using System.Net.Http;
using System.Text;
using System.Web;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

namespace Elberix.Connector.Service.Core.Areas.HttpCommunicationLog.SimletGenerator;

public class SimletGenerator

{
    public string GenerateSimlet(SimletRequest request, SimletResponse response)
    {
        // request.Url must be an absolute URI, or the Uri constructor throws before anything is
        // built.
        var uri = new Uri(request.Url);

        var simlet = new Dictionary<string, object>
        {
            ["request"] = CreateRequestConditions(request, uri),
            ["response"] = CreateResponseConditions(response)
        };

        var yamlBuilder = new StringBuilder();
        var serializer = new SerializerBuilder().WithNamingConvention(CamelCaseNamingConvention.Instance).Build();
        using (var writer = new StringWriter(yamlBuilder))
        {
            writer.WriteLine("---");
            serializer.Serialize(writer, simlet);
        }

        return yamlBuilder.ToString();
    }

    private List<object> CreateRequestConditions(SimletRequest request, Uri uri)
    {
        var conditions = new List<object>
        {
            new Dictionary<string, object>
            {
                ["method"] = request.Method
            },
            new Dictionary<string, object>
            {
                ["where"] = "uriPath",
                ["equals"] = uri.AbsolutePath
            }
        };

        // The whole recorded body becomes one contains condition, so a later request matches when
        // its body includes this text.
        if (!string.IsNullOrEmpty(request.Body))
        {
            conditions.Add(new Dictionary<string, object>
            {
                ["where"] = "body",
                ["contains"] = request.Body
            });
        }

        if (!string.IsNullOrEmpty(uri.Query))
        {
            // ParseQueryString URL-decodes values and joins repeated keys with commas, so ?a=1&a=2
            // gives a equal to "1,2". A part without '=' gets a null key and is dropped below.
            var queryParams = HttpUtility.ParseQueryString(uri.Query);
            var queryDictionary =
                queryParams.AllKeys.Where(key => key != null)
                    .ToDictionary(key => key, key => queryParams[key]!);
            conditions.AddRange(GetQueryParametersCondition(queryDictionary));
        }

        return conditions;
    }

    private Dictionary<string, object> CreateResponseConditions(SimletResponse response)
    {
        // The header is removed from the caller's own response.Headers dictionary, not from a
        // copy; only a chunked value is dropped.
        if (response.Headers.ContainsKey("Transfer-Encoding") &&
            response.Headers["Transfer-Encoding"].Equals("chunked", StringComparison.OrdinalIgnoreCase))
        {
            response.Headers.Remove("Transfer-Encoding");
        }

        // Min and max both hold the recorded time, so the stub replays a fixed delay: 120 ms gives
        // min and max "120". The numbers are emitted as strings.
        return new Dictionary<string, object>
        {
            ["from"] = "stub",
            ["latency"] = new Dictionary<string, object>
            {
                ["timeUnit"] = "milliseconds",
                ["random"] = new Dictionary<string, object>
                {
                    ["min"] = response.ResponseTimeMs.ToString(),
                    ["max"] = response.ResponseTimeMs.ToString()
                }
            },
            ["status"] = response.StatusCode.ToString(),
            ["headers"] = response.Headers.Select(header => header.Key + ": " + header.Value).ToList(),
            ["body"] = response.Body
        };
    }

    private List<object> GetQueryParametersCondition(Dictionary<string, string?> queryParams)
    {
        return queryParams.Select(param => new Dictionary<string, object>
        {
            ["where"] = "uriQueryParameter",
            ["named"] = param.Key,
            ["equals"] = param.Value!
        }).ToList<object>();
    }

    public async Task SaveSimletToFile(string basePath, ICanBeSimlet sourceData, CancellationToken cancellationToken, bool overwriteExisting = true)
    {
        var simletRequest = sourceData.ToSimletRequest();
        var simletResponse = sourceData.ToSimletResponse();

        var yamlContent = GenerateSimlet(simletRequest, simletResponse);
        var targetFolder = GenerateTargetFolderPath(basePath, simletRequest.Url, simletRequest);
        Directory.CreateDirectory(targetFolder);
        var targetFilePath = Path.Combine(targetFolder, "simlet.yaml");
        // With the non-short-circuit |, the file is written when it is missing or when
        // overwriteExisting is true. An existing file is kept only when overwrite is false.
        if (!File.Exists(targetFilePath) | overwriteExisting)
        {
            await File.WriteAllTextAsync(targetFilePath, yamlContent, cancellationToken);

        }
    }

    private string GenerateTargetFolderPath(string basePath, string url, SimletRequest simletRequest)
    {
        var uri = new Uri(url);
        var path = uri.AbsolutePath;
        // Empty entries are dropped, so "/api//items/" yields api and items. Each segment then
        // loses characters that are invalid in file names.
        var rawSegments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        var sanitizedSegments = rawSegments
            .Select(segment => string.Concat(segment.Split(Path.GetInvalidFileNameChars())))
            .ToArray();

        // Only the first parenthesised group in the last segment is hashed, and it is replaced
        // in that segment. Key values like "(abc)" become "(<md5 hex>)".
        var guidPattern = new System.Text.RegularExpressions.Regex(@"\(([^)]*)\)");
        var rawLastSegment = rawSegments.LastOrDefault() ?? string.Empty;
        if (guidPattern.IsMatch(rawLastSegment))
        {
            var extractedGuidPart = guidPattern.Match(rawLastSegment).Groups[1].Value;
            using var md5Hasher = System.Security.Cryptography.MD5.Create();
            var hash = md5Hasher.ComputeHash(System.Text.Encoding.UTF8.GetBytes(extractedGuidPart));
            var compositeHash = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            // Regex.Replace swaps every parenthesised group in the sanitized segment, not just the
            // first, for that single hash.
            sanitizedSegments[sanitizedSegments.Length - 1] = guidPattern.Replace(sanitizedSegments.Last(), "(" + compositeHash + ")");
        }

        string hashContent;
        // Method is compared case-sensitively with "GET", so only that exact spelling hashes the
        // query; any other value hashes the body.
        if (simletRequest.Method == System.Net.Http.HttpMethod.Get.ToString())
        {
            // Sorting the query parts makes ?b=2&a=1 and ?a=1&b=2 land in the same folder. An
            // empty query is hashed as empty text.
            hashContent = string.Join("&", uri.Query.TrimStart('?').Split('&').OrderBy(s => s));
        }
        else
        {
            // A missing body hashes like an empty one, so non-GET calls to one path with no body
            // share a folder.
            hashContent = simletRequest.Body ?? string.Empty;
        }
        using (var md5 = System.Security.Cryptography.MD5.Create())
        {
            var inputBytes = System.Text.Encoding.UTF8.GetBytes(hashContent);
            var hashBytes = md5.ComputeHash(inputBytes);
            hashContent = BitConverter.ToString(hashBytes).Replace("-", "").ToLowerInvariant();
        }
        // A root path "/" has no segments, so it gets one empty segment here.
        if (sanitizedSegments.Length == 0)
        {
            sanitizedSegments = new[] { string.Empty };
        }
        var lastSegment = sanitizedSegments.Last();
        sanitizedSegments[sanitizedSegments.Length - 1] = $"{lastSegment}_{hashContent}";

        return Path.Combine(basePath, Path.Combine(sanitizedSegments));
    }
}
