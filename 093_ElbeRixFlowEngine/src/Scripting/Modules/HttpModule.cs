/*
 * Provides an HTTP module to flow scripts under the name HTTP, with one function that builds a
 * Basic authentication header record and one that fetches a URL's body as text. Register builds
 * the module once, parsing the Header and Request record types into a TypeCollection shared with
 * the ModuleValue, then adds it to scopes that lack the name. GetText reads the request record's
 * url and headers table, copies each header onto a GET WebRequest, and returns the response body
 * as a string.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting.Modules
{
    static class HttpModule
    {
        static ModuleValue SingletonHttpModule;
        public static string CodeName { get { return "HTTP"; } }

        public static void Register(IMutableScope scope)
        {
            // Returns before any type parsing when the name is already bound, so an existing HTTP
            // variable is kept.
            if (scope.HasVariable(CodeName))
                return;
            if (SingletonHttpModule == null)
            {
                var header = ExpressionParser.ParseTypeContents("[name, value]", 
                    new FlowScriptContext(FlowScriptContext.LatestVersion));
                // Request records hold a url and a headers table whose rows have the same
                // name/value shape as Header.
                var request = ExpressionParser.ParseTypeContents(
                    "[url, headers: *[name, value] = table(name, value)]",
                    new FlowScriptContext(FlowScriptContext.LatestVersion));

                var types = new TypeCollection();
                types.Add("Header", header);
                types.Add("Request", request);

                SingletonHttpModule = new ModuleValue(new HttpFunctions(types), types);
            }
            scope.AddVariable(CodeName, SingletonHttpModule);
        }

        class HttpFunctions : NativeFunctionCollection
        {
            public HttpFunctions(ITypeSpace types)
            {
                Register("CreateBasicAuthenticationHeader", @"(userName, password) => [name: '', value: '']", CreateBasicAuthenticationHeader);
                Register("GetText", @"(request: [url, headers: *[name, value]]) => $simple", GetText);
            }

            /// <summary>
            /// Joins user name and password with a colon, encodes the UTF-8 bytes as Base64 and
            /// prefixes Basic, so user a with password b gives Basic YTpi. The returned record
            /// matches the Header type, so it can be placed in a request's headers.
            /// </summary>
            Trinket CreateBasicAuthenticationHeader(System.Collections.Generic.IReadOnlyDictionary<string, Trinket> args)
            {
                var userName = args["userName"].ToString();
                var password = args["password"].ToString();
                var toEncode = userName + ":" + password;
                var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(toEncode));
                var enc = "Basic " + base64;
                return new RecordTrinketBuilder()
                    .With("name", "Authorization")
                    .With("value", enc).ToTrinket();
            }

            async ValueTask<Trinket> GetText(System.Collections.Generic.IReadOnlyDictionary<string, Trinket> args)
            {
                var request = (RecordTrinket)args["request"];
                var headers = (TableTrinket)request["headers"];
                var urlTrinket = request["url"];
                var url = urlTrinket.ToString();
                var req = WebRequest.Create(url);
                req.Method = "GET";
                // Headers must be applied before GetResponseAsync sends the request; a repeated
                // name overwrites the earlier value.
                using (var reader = await headers.GetReader())
                {
                    while (await reader.Read())
                        SetHeader(req, reader["name"].ToString(), reader["value"].ToString());
                }
                // GetResponseAsync throws a WebException for error status codes, so such responses
                // surface as exceptions rather than as text.
                var resp = await req.GetResponseAsync();
                using (var rstr = resp.GetResponseStream())
                {
                    using (var sr = new StreamReader(rstr))
                    {
                        return StringTrinket.Create(await sr.ReadToEndAsync());
                    }
                }
            }

            /// <summary>
            /// HttpWebRequest rejects restricted headers in its Headers collection, so the four
            /// handled here are set through their properties. Other restricted names still reach
            /// the indexer, which throws for them.
            /// </summary>
            static void SetHeader(WebRequest req, string name, string value)
            {
                var http = req as HttpWebRequest;
                if (http != null && WebHeaderCollection.IsRestricted(name))
                {
                    switch (name.ToLowerInvariant())
                    {
                        case "accept": http.Accept = value; return;
                        case "user-agent": http.UserAgent = value; return;
                        case "content-type": http.ContentType = value; return;
                        case "referer": http.Referer = value; return;
                    }
                }
                req.Headers[name] = value;
            }
        }
    }
}
