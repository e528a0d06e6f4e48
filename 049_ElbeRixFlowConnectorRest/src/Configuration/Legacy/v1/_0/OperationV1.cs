/*
 * Holds the 1.0 data contracts for a REST operation: an OperationV1 owns an input and an output
 * description that point back to it, plus records for query and URL parameters. The input side
 * turns its parameters, body settings and overridable headers into the text of a C# parameter
 * list. Both sides derive generated type names from the operation's Id, which is created on first
 * read if unset. Constructors wire the back references and empty lists. The data contract
 * serializer runs neither constructors nor property initializers, so deserialized instances hold
 * only what the data carried.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Legacy.v1._0
{
    /// <summary>
    /// Name = "OperationInput" fixes the contract name, so serialized data uses it rather than the
    /// class name with its V1 suffix.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://elberix.se/connector/rest/1.0", Name = "OperationInput", IsReference = true)]
    public class OperationInputV1
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OperationV1 RestOperation { get; set; }

        /// <summary>
        /// Starts every list empty. ParameterString null-checks QueryParameters in its own loop,
        /// but UrlParameters, Headers, ContentHeaders and, through SingleParamName, QueryParameters
        /// must be non-null.
        /// </summary>
        public OperationInputV1()
        {
            QueryParameters = new List<QueryParameterV1>();
            UrlParameters = new List<UrlParameterV1>();
            Headers = new List<HeaderV1>();
            ContentHeaders = new List<HeaderV1>();
        }

        public OperationInputV1(OperationV1 operation)
            : this()
        {
            RestOperation = operation;
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<QueryParameterV1> QueryParameters { get; set; }
        public bool HasQueryParameters => QueryParameters != null && QueryParameters.Count > 0;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<UrlParameterV1> UrlParameters { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JsonInput { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool JsonFromSchema { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XmlInput { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool XmlFromSchema { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CSharpInput { get; set; }


        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<HeaderV1> Headers { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<HeaderV1> ContentHeaders { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContentType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool StringBody { get; set; }

        /// <summary>
        /// /This is true when a body object is irrelevant, i.e. GET, empty POST etc.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EmptyBody { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanConfigureContentTypeAtUsage { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContentEncodingCodepage { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool CanConfigureEncodingAtUsage { get; set; }

        /// <summary>
        /// Builds a comma-separated C# parameter list in this order: URL parameters, query
        /// parameters, at most one body argument, then a headers object and a content headers
        /// object. ", " is added only when something precedes an entry, and every name passes
        /// through NewParameter so no two arguments clash. RestOperation must be set when a typed
        /// body or an overridable header is present, because those type names come from its Id.
        /// </summary>
        public string ParameterString
        {
            get
            {
                var addedArguments = new List<string>();
                var args = new System.Text.StringBuilder();
                foreach (var up in UrlParameters)
                {
                    if (args.Length > 0)
                    {
                        args.Append(", ");
                    }
                    // The display attribute shows DisplayName, falling back to Name when it is
                    // blank; the argument itself is named from Name.
                    var displayName = string.IsNullOrWhiteSpace(up.DisplayName) ? up.Name : up.DisplayName;
                    args.Append("[ElbeRix.Flow.Connector.Rest.Configuration.UrlParameter][ParameterDisplayName(\"" + displayName + "\")] string " + NewParameter(addedArguments, up.Name));
                }

                if (QueryParameters != null && QueryParameters.Count > 0)
                {
                    foreach (var up in QueryParameters)
                    {
                        if (args.Length > 0)
                        {
                            args.Append(", ");
                        }
                        var displayName = string.IsNullOrWhiteSpace(up.DisplayName) ? up.Name : up.DisplayName;
                        // Query arguments are named from VariableName, not Name, and AllowMultiple
                        // makes the type string[]. Because VariableName defaults to one shared
                        // base, two defaulted parameters become that base and the base with 2
                        // appended.
                        if (up.AllowMultiple)
                        {
                            args.Append("[ElbeRix.Flow.Connector.Rest.Configuration.QueryParameter][ParameterDisplayName(\"" + displayName + "\")] string[] " + NewParameter(addedArguments, up.VariableName));
                        }
                        else
                        {
                            args.Append("[ElbeRix.Flow.Connector.Rest.Configuration.QueryParameter][ParameterDisplayName(\"" + displayName + "\")] string " + NewParameter(addedArguments, up.VariableName));
                        }
                    }
                }


                // StringBody takes precedence over CSharpInput and emits a raw string argument
                // instead of the generated type. With neither set, no body argument is emitted.
                if (StringBody)
                {
                    if (args.Length > 0)
                    {
                        args.Append(", ");
                    }
                    args.Append("[ParameterDisplayName(\"Input\")] string " + NewParameter(addedArguments, SingleParamName));
                }
                else if (!string.IsNullOrWhiteSpace(CSharpInput))
                {
                    if (args.Length > 0)
                    {
                        args.Append(", ");
                    }
                    args.Append("[ParameterDisplayName(\"Input\")] " + ParameterType + " " + NewParameter(addedArguments, SingleParamName));
                }
                // A single argument carries all headers, typed by the operation Id plus "Headers".
                // It is added only when at least one header allows override.
                if (Headers.Any(h => h.AllowOverride))
                {
                    if (args.Length > 0)
                    {
                        args.Append(", ");
                    }
                    args.Append("[ParameterDisplayName(\"Http headers\")] " + RestOperation.Id + "Headers headers0508E54615D24A39B4150566747A9AE6");
                }

                if (ContentHeaders.Any(h => h.AllowOverride))
                {
                    if (args.Length > 0)
                    {
                        args.Append(", ");
                    }
                    args.Append("[ParameterDisplayName(\"Content headers\")] " + RestOperation.Id + "ContentHeaders contentheaders0508E54615D2");
                }
                // With no parameters this returns an empty string.
                return args.ToString().TrimEnd(' ', ',');
            }
        }

        /// <summary>
        /// Makes name unique among the names already emitted and records it. Suffixes accumulate
        /// rather than replace. With "id" and "id2" taken, "id" becomes "id2", then "id23" (i is 3
        /// by then), and "id23" is returned.
        /// </summary>
        private static string NewParameter(List<string> addedArguments, string name)
        {
            var i = 2;
            while (addedArguments.Contains(name))
            {
                name = name + i;
                i++;
            }
            addedArguments.Add(name);
            return name;
        }

        /// <summary>
        /// Starts from a fixed base and appends 2, 3 and so on cumulatively while a query parameter
        /// has exactly that Name. VariableName and URL parameters are not checked here;
        /// NewParameter later resolves clashes with arguments already emitted.
        /// </summary>
        public string SingleParamName
        {
            get
            {
                var r = "input0508E54615D24A39B4150566747A9AE6";
                var i = 2;
                while (QueryParameters.Any(up => up.Name == r))
                {
                    r += i;
                    i++;
                }

                return r;
            }
        }

        /// <summary>
        /// The fully qualified name of the generated input type, built from the operation Id.
        /// Reading Id here creates one if none was set.
        /// </summary>
        public string ParameterType
        {
            get
            {
                return "ElbeRix.Connector.Generated.Rest.OperationInput." + RestOperation.Id + "RootObject";
            }
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://elberix.se/connector/rest/1.0", Name = "OperationOutput", IsReference = true)]
    public class OperationOutputV1
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OperationV1 RestOperation { get; set; }

        /// <summary>
        /// Chains to the one-argument constructor with null, so RestOperation stays null until
        /// assigned and HeadersToReturn is an empty list.
        /// </summary>
        public OperationOutputV1()
            : this(null)
        {
            HeadersToReturn = new List<HeaderV1>();
        }

        public OperationOutputV1(OperationV1 operation)
        {
            RestOperation = operation;
            HeadersToReturn = new List<HeaderV1>();
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OutputClassAsCollection { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OverrideContentType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JsonOutput { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool JsonFromSchema { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string XmlOutput { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool XmlFromSchema { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CSharpOutput { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<HeaderV1> HeadersToReturn { get; set; }

        public string OutputTypeName { get { return RestOperation.Id + "Output"; } }
        /// <summary>
        /// With OutputClassAsCollection the generated root type is wrapped in a List. For Id "X"
        /// that gives System.Collections.Generic.List&lt;...OperationOutput.XRootObjectOut&gt;.
        /// </summary>
        public string OutputBodyTypeName
        {
            get
            {
                if (OutputClassAsCollection)
                {
                    return "System.Collections.Generic.List<ElbeRix.Connector.Generated.Rest.OperationOutput." + RestOperation.Id + "RootObjectOut>";
                }
                return "ElbeRix.Connector.Generated.Rest.OperationOutput." + RestOperation.Id + "RootObjectOut";
            }
        }

        /// <summary>
        /// Body output counts as present only when CSharpOutput has non-whitespace text; JsonOutput
        /// and XmlOutput are not consulted.
        /// </summary>
        public bool HasBodyOutput
        {
            get { return !string.IsNullOrWhiteSpace(CSharpOutput); }
        }
    }

    /// <summary>
    /// The root of one operation. IsReference = true lets Input.RestOperation and
    /// Output.RestOperation serialize as references back to this object instead of nesting it
    /// again.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://elberix.se/connector/rest/1.0", Name = "Operation", IsReference = true)]
    public class OperationV1
    {
        private string id;
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HttpMethod { get; set; } = "GET";

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName { get; set; } = "Name not set";

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description { get; set; } = "";

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ContentType { get; set; } = "application/json";

        /// <summary>
        /// 65001 is the Windows code page number for UTF-8.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ContentEncodingCodepage { get; set; } = 65001;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ConnectorProjectV1 RestProject { get; set; }
        /// <summary>
        /// The first read with a null, empty or whitespace id stores "RC_" plus a new GUID as 32
        /// hex digits, and later reads return that value. Because Id is a data member,
        /// serialization reads it and so persists a generated value. Assigning whitespace makes the
        /// next read generate a new one.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id
        {
            get
            {
                if (string.IsNullOrWhiteSpace(id))
                {
                    id = "RC_" + System.Guid.NewGuid().ToString("N");
                }
                return id;

            }
            set
            {
                id = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Resource { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public OperationInputV1 Input { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public OperationOutputV1 Output { get; set; }

        /// <summary>
        /// Leaves RestProject null; the other constructor also sets it. Both create Input and
        /// Output bound to this instance.
        /// </summary>
        public OperationV1()
        {
            Input = new OperationInputV1(this);
            Output = new OperationOutputV1(this);
        }

        public OperationV1(ConnectorProjectV1 project)
        {
            RestProject = project;
            Input = new OperationInputV1(this);
            Output = new OperationOutputV1(this);
        }
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://elberix.se/connector/rest/1.0", Name = "QueryParameter", IsReference = true)]
    public class QueryParameterV1
    {
        /// <summary>
        /// The default for VariableName, so every QueryParameterV1 starts with the same value.
        /// ParameterString relies on NewParameter to make the resulting argument names distinct.
        /// </summary>
        public const string VariableNameBase = "A6DD64E58F2240DD8852B0BF4D6D6347_";

        [System.Runtime.Serialization.DataMemberAttribute]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string DisplayName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool AllowMultiple { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string VariableName { get; set; } = VariableNameBase;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://elberix.se/connector/rest/1.0", Name = "UrlParameter", IsReference = true)]
    public class UrlParameterV1
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string DisplayName { get; set; }

        /// <summary>
        /// Returns Name, so a URL parameter displays by its name, or as null when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
