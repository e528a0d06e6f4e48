/*
 * Adds an HTTP module to a script scope, holding two record types, Header and Request, and two
 * native functions. One function builds a basic authentication header record. The other performs a
 * GET request and returns the response body as a string trinket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Scripting.Compilation;

namespace ElbeRix.Flow.Engine.Scripting.Modules
{
    internal static class HttpModule
    {
        public static string CodeName
        {
            get { return "HTTP"; }
        }

        public static void Register(IMutableScope scope)
        {
            // Registration happens at most once per scope. If a variable named HTTP already
            // exists, nothing is added, even when a caller put its own value there.
            if (scope.HasVariable(CodeName))
                return;

            var header = ExpressionParser.ParseTypeContents("[name, value]");
            var request = ExpressionParser.ParseTypeContents("[url, headers: *[name, value] = table(name, value)]");

            var types = new TypeCollection();
            types.Add("Header", header);
            types.Add("Request", request);

            scope.AddVariable(CodeName, new ModuleValue(new HttpFunctions(types), types));
        }

        class HttpFunctions : NativeFunctionCollection
        {
            public HttpFunctions(ITypeSpace types)
            {
                Register("CreateBasicAuthenticationHeader", "(userName, password) => [name: '', value: '']",
                         CreateBasicAuthenticationHeader);
                Register("GetText", "(request: [url, headers: *[name, value]]) => $simple", GetText);
            }

            private Trinket CreateBasicAuthenticationHeader(IDictionary<string, Trinket> args)
            {
                string username = args["userName"].ToString();
                string password = args["password"].ToString();
                // Username and password are joined with a colon, encoded as UTF-8 and then as
                // Base64. For example, a and b give "a:b" and the value "Basic YTpi".
                string value = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));

                return new RecordTrinketBuilder()
                    .With("name", "Authorization")
                    .With("value", value)
                    .ToTrinket();
            }

            private Trinket GetText(IDictionary<string, Trinket> args)
            {
                // The request must be a record with a url and a table under headers; other shapes
                // fail here with InvalidCastException.
                var request = (RecordTrinket) args["request"];
                var headers = (TableTrinket) request["headers"];
                string url = request["url"].ToString();

                var webRequest = WebRequest.Create(url);
                webRequest.Method = "GET";
                // Headers are copied row by row, so a repeated name overwrites the earlier value
                // and the last row wins.
                using (var reader = headers.GetReader())
                    while (reader.Read())
                        webRequest.Headers[reader["name"].ToString()] = reader["value"].ToString();

                // For an http or https URL, a non-success status code makes GetResponse throw
                // WebException, and it propagates out of the script call.
                WebResponse webResponse = webRequest.GetResponse();
                using (Stream stream = webResponse.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    // The whole body is read into memory. StreamReader takes the encoding from a
                    // byte order mark and otherwise reads UTF-8, without regard to any charset in
                    // the response headers.
                    string text = reader.ReadToEnd();
                    return new StringTrinket(text);
                }
            }
        }
    }
}
