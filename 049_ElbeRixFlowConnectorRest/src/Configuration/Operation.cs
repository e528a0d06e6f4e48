/*
 * Models one configured REST operation: its HTTP method, resource path, header groups, input and
 * output parameters, security settings and the operations that must run before it. Operations hang
 * from a chain of OperationContainers, and the full path, display name, code names and inherited
 * requirements are all built by walking that Container chain up to the root. Serialization hooks
 * null out header groups with nothing in them and stop the lazy getters from recreating them while
 * writing. After reading, the hooks repair body-parameter content types and a missing
 * RequiredOperations list. Equality compares configuration field by field, while the hash code is
 * a constant.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Connector.Rest.Configuration.Headers;
using ElbeRix.Flow.Connector.TaskAuthorization;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// IsReference preserves object identity in the serialized graph, so operations listed in
    /// RequiredOperations and the Input/Output back-references are written once and then
    /// referenced.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/connector/rest/1.1", IsReference = true)]
    [KnownType(typeof(GeneralHeaders))]
    [KnownType(typeof(RequestHeaders))]
    [KnownType(typeof(EntityHeaders))]
    [KnownType(typeof(ResponseHeaders))]
    public class Operation : IHttpHeaders, IEquatable<Operation>, IValidate<Operation>, IExtensibleDataObject
    {
        /// <summary>
        /// Input and Output receive this instance as their owner; a null container means the
        /// operation sits directly under the project.
        /// </summary>
        public Operation(ConnectorProject project, OperationContainer containerOrNull = null)
        {
            RestProject = project;
            Container = containerOrNull;

            Input = new OperationInput(this);
            Output = new OperationOutput(this);
            GeneralHeaders = new GeneralHeaders();
            RequestHeaders = new RequestHeaders();
            EntityHeaders = new EntityHeaders();
            ResponseHeaders = new ResponseHeaders();

            AuthorizationConfigurations = new List<OperationSecurityConfiguration>();
        }

        /// <summary>
        ///     Any Operations that is required by this one. Can be set to ensure that
        ///     certain operations is always called before this one
        /// </summary>
        [DataMember]
        [DisplayName("Required operations")]
        [Category("Advanced")]
        public List<Operation> RequiredOperations { get; set; } = new List<Operation>();

        [DataMember]
        public ConnectorProject RestProject { get; set; }

        [DataMember]
        public TestSession TestSession { get; set; }

        /// <summary>
        /// Null for a top-level operation; the path and name properties below follow
        /// Container.Container until they reach null.
        /// </summary>
        [DataMember]
        public OperationContainer Container { get; set; }

        /// <summary>
        /// Own requirements come first, then those of each ancestor container from nearest to root;
        /// duplicates are removed with Equals, so two distinct objects with equal configuration
        /// count once.
        /// </summary>
        public List<Operation> RequiredOperationsIncludingInherited
        {
            get
            {
                var ops = new List<Operation>(RequiredOperations);
                for (var next = Container; next != null; next = next.Container)
                {
                    ops.AddRange(next.RequiredOperations);
                }

                return ops.Distinct().ToList();
            }
        }

        /// <summary>
        /// Gathers requirements transitively by recursing into each required operation's own tree,
        /// both for direct requirements and for those declared on every ancestor container. Direct
        /// requirements stay first in the result, then the transitive and inherited ones, with
        /// duplicates removed at the end.
        /// </summary>
        public List<Operation> RequiredOperationsEntireDependencyTree
        {
            get
            {
                List<Operation> result = new List<Operation>(RequiredOperations);
                var dependentOperations = new List<Operation>();

                foreach (Operation operation in result)
                {
                    dependentOperations.AddRange(operation.RequiredOperationsEntireDependencyTree);
                }

                for (OperationContainer next = Container; next != null; next = next.Container)
                {
                    foreach (Operation op in next.RequiredOperations)
                    {
                        dependentOperations.AddRange(op.RequiredOperationsEntireDependencyTree);
                    }

                    dependentOperations.AddRange(next.RequiredOperations);
                }

                result.AddRange(dependentOperations);

                return result.Distinct().ToList();
            }
        }


        /// <summary>
        /// Reading a blank Id assigns and keeps a generated "RC_" plus 32 hex digits value, so the
        /// first read fixes the identifier for good.
        /// </summary>
        [DataMember]
        [DisplayName("Identifier")]
        [Description("Identifier of operation. Must be unique within its container")]
        [Category("General")]
        public string Id
        {
            get
            {
                if (string.IsNullOrWhiteSpace(id))
                {
                    id = "RC_" + Guid.NewGuid().ToString("N");
                }

                return id;
            }
            set => id = value;
        }

        /// <summary>
        /// Runs only when the project rejects the identifier: it prefixes "O", then collapses each
        /// run of characters outside ASCII letters, digits and underscore into one "_", e.g. "1
        /// my-op" becomes "O1 my-op" and then "O1_my_op".
        /// </summary>
        internal void EnsureIdIsValid()
        {
            if (!ConnectorProject.IsValidIdentifier(Id))
            {
                // Reading Id in the check above has already filled the backing field, so the
                // concatenation uses a non-blank value.
                Id = "O" + id;

                // Replace invalid symbols
                Id = Regex.Replace(Id, @"[^0-9a-zA-Z_]+", "_");

                // Only $, number, letters, underscore, non-ascii letter or digit
                Id = Regex.Replace(Id, @"[^\p{Ll}\p{Lu}\p{Lt}\p{Lo}\p{Nd}\p{Nl}\p{Mn}\p{Mc}\p{Cf}\p{Pc}\p{Lm}]", "");
            }
        }

        /// <summary>
        /// View over the persisted HttpMethod string: parsing ignores case and falls back to GET
        /// for null or unknown text without changing the stored string; only HttpMethod is a data
        /// member.
        /// </summary>
        [DisplayName("Http method")]
        [Description("Set which http method this operation uses")]
        [Category("General")]
        public SupportedHttpMethod Method
        {
            get => Enum.TryParse(HttpMethod, true, out SupportedHttpMethod result) ? result : SupportedHttpMethod.GET;
            set => HttpMethod = value.ToString();
        }

        [DataMember]
        public string HttpMethod { get; set; } = "GET";

        [DataMember]
        [Description(
            "Relative path to resource. Example: /Repository/NewObject or /api/{controller}/{id}. " +
            "Can be relative to parent containers paths or only to connectors base url.")]
        [Category("General")]
        [DisplayName("Path")]
        public string Resource { get; set; }

        /// <summary>
        /// When true, GetCompletePath returns Resource untouched, skipping container paths and the
        /// project base path.
        /// </summary>
        [DataMember]
        [Description("Sets whether the path is relative to parent containers or only to connectors base url")]
        [Category("General")]
        [DisplayName("Is absolute path (still relative to base url)")]
        public bool AbsoultePath { get; set; } = false;
        
        [DataMember]
        [Description("Set whether this operation can be repeated")]
        [Category("General")]
        [DisplayName("Can be repeated")]
        public bool CanBeRepeated { get; set; }

        /// <summary>
        ///     Content type the request should be submitted as. Used if entityHeaders is
        ///     null or contains no value for Content-Type
        /// </summary>
        [DataMember]
        internal string ContentType
        {
            // The entity headers getter recreates a missing group, so the JSON default is only
            // reached while serializing after OnSerializing dropped an empty entity group.
            get => EntityHeaders == null ? "application/json" : EntityHeaders.ContentType.Value;
            set
            {
                // The setter reads EntityHeaders through its getter, so outside serialization this
                // check only fires during serialization.
                if (EntityHeaders == null)
                {
                    EntityHeaders = new EntityHeaders();
                }

                EntityHeaders.ContentType.Value = value;
            }
        }

        [DataMember]
        public string[] AllowedContentTypes { get; set; }

        /// <summary>
        /// Each header group is created lazily on read, except while serializing, so groups nulled
        /// by OnSerializing stay null in the written data.
        /// </summary>
        [DataMember]
        [DisplayName("General headers")]
        [Category("Standard headers")]
        public GeneralHeaders GeneralHeaders
        {
            get
            {
                if (generalHeaders == null && !isSerializing)
                {
                    generalHeaders = new GeneralHeaders();
                }

                return generalHeaders;
            }
            set => generalHeaders = value;
        }

        [DataMember]
        [DisplayName("Request headers")]
        [Category("Standard headers")]
        public RequestHeaders RequestHeaders
        {
            get
            {
                if (requestHeaders == null && !isSerializing)
                {
                    requestHeaders = new RequestHeaders();
                }

                return requestHeaders;
            }
            set => requestHeaders = value;
        }
        
        [DataMember]
        [DisplayName("Entity headers")]
        [Category("Standard headers")]
        public EntityHeaders EntityHeaders
        {
            get
            {
                if (entityHeaders == null && !isSerializing)
                {
                    entityHeaders = new EntityHeaders();
                }

                return entityHeaders;
            }
            set => entityHeaders = value;
        }
        
        [DataMember]
        [DisplayName("Response headers")]
        [Category("Standard headers")]
        public ResponseHeaders ResponseHeaders
        {
            get
            {
                if (responseHeaders == null && !isSerializing)
                {
                    responseHeaders = new ResponseHeaders();
                }

                return responseHeaders;
            }
            set => responseHeaders = value;
        }

        /// <summary>
        /// An operation exposes no nested header sources, so a new empty list is returned on each
        /// read.
        /// </summary>
        public List<IHttpHeaders> Children
        {
            get
            {
                return new List<IHttpHeaders>();
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Operation data-contract serialization hook that runs before members are written.
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Must be set first: otherwise each getter below would hand back a fresh group right
            // after it was set to null.
            isSerializing = true;

            // A group is omitted when no header has a value and none is requested for the relevant
            // direction: output for response headers, input for entity and request headers, both
            // for general headers.
            if (ResponseHeaders == null ||
                (!ResponseHeaders.RequestedToBeIncludedInOutput.Any() &&
                 !ResponseHeaders.HasValue.Any()))
            {
                ResponseHeaders = null;
            }

            if (GeneralHeaders == null ||
                (!GeneralHeaders.RequestedToBeIncludedInOutput.Any() &&
                 !GeneralHeaders.RequestedToBeIncludedInInput.Any() &&
                 !GeneralHeaders.HasValue.Any()))
            {
                GeneralHeaders = null;
            }

            if (EntityHeaders == null ||
                (!EntityHeaders.RequestedToBeIncludedInInput.Any() &&
                 !EntityHeaders.HasValue.Any()))
            {
                EntityHeaders = null;
            }

            if (RequestHeaders == null ||
                (!RequestHeaders.RequestedToBeIncludedInInput.Any() &&
                 !RequestHeaders.HasValue.Any()))
            {
                RequestHeaders = null;
            }
        }

        [OnSerialized]
        internal void OnSerialized(StreamingContext context)
        {
            // Re-enables lazy creation, so any group dropped above comes back as a fresh empty
            // instance on its next read.
            isSerializing = false;
        }

        /// <summary>
        /// DataContractSerializer skips constructors and field initializers, so anything absent
        /// from the data stays null until fixed here.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // Body parameters without a Reference take the operation's entity Content-Type; the
            // EntityHeaders getter supplies an empty group if none was stored.
            foreach (var t in Input.BodyParameters.Where(b => string.IsNullOrWhiteSpace(b.Reference)))
            {
                t.ContentType = EntityHeaders.ContentType;
            }

            if (RequiredOperations == null)
            {
                RequiredOperations = new List<Operation>();
            }
        }
        #endregion ISerializable Members

        [DataMember]
        [Category("Input")]
        [DisplayName("Parameters")]
        public OperationInput Input { get; set; }

        [DataMember]
        [Category("Output")]
        public OperationOutput Output { get; set; }

        [DataMember]
        [Category("Security")]
        [DisplayName("Operation authorization")]
        public List<OperationSecurityConfiguration> AuthorizationConfigurations { get; set; }

        [DataMember]
        [DisplayName("Authorization mode")]
        [Category("Security")]
        public AuthorizationRequirementsMode SecurityMode { get; set; }

        /// <summary>
        /// True only between OnSerializing and OnSerialized; it switches off the lazy creation in
        /// the four header getters.
        /// </summary>
        private bool isSerializing = false;
        private string id;
        private ResponseHeaders responseHeaders;
        private GeneralHeaders generalHeaders;
        private EntityHeaders entityHeaders;
        private RequestHeaders requestHeaders;


        /// <summary>
        /// Marks an operation that is invoked on behalf of other operations rather than directly,
        /// such as an authentication step.
        /// </summary>
        [DataMember]
        ///<summary>Identifies this as an internal operation that is required to call for some operation other than directly.
        ///For example, an authentication operation</summary>
        [Category("Advanced")]
        [DisplayName("Is internal")]
        public bool IsInternal { get; set; }

        /// <summary>
        /// Only the immediate container's Id is used, and a missing container adds nothing:
        /// container "Users" with operation "Get" gives "UsersGetHeaders", a top-level "Get" gives
        /// "GetHeaders".
        /// </summary>
        public string HeadersTypeName
        {
            get
            {
                return Container?.Id + Id + "Headers";
            }
        }

        public string ContentHeadersTypeName
        {
            get
            {
                return Container?.Id + Id + "ContentHeaders";
            }
        }

        /// <summary>
        /// Joins container Names from the root down with backslashes and ends with DisplayName, or
        /// Id when that is blank, e.g. "Api\Users\List users".
        /// </summary>
        public string FullName
        {
            get
            {
                string GetPath(OperationContainer c)
                {
                    if (c.Container != null)
                    {
                        return GetPath(c.Container) + "\\" + c.Name;
                    }

                    return c.Name;
                }

                var name = string.IsNullOrWhiteSpace(DisplayName) ? Id : DisplayName;

                if (Container != null)
                {
                    name = GetPath(Container) + "\\" + name;
                }

                return name;
            }
        }

        /// <summary>
        /// Appends "Output" to CodeName, e.g. "Api_Users_Get" becomes "Api_Users_GetOutput".
        /// </summary>
        internal string CodeOutputName
        {
            get
            {
                return CodeName + "Output";
            }
        }

        /// <summary>
        /// Joins each container's CodeName from the root down with underscores and ends with the
        /// operation Id, e.g. root "Api", child "Users", operation "Get" gives "Api_Users_Get".
        /// </summary>
        internal string CodeName
        {
            get
            {
                string GetPath(OperationContainer c)
                {
                    if (c.Container != null)
                    {
                        return GetPath(c.Container) + "_" + c.CodeName;
                    }

                    return c.CodeName;
                }

                var name = Id;
                if (Container != null)
                {
                    name = GetPath(Container) + "_" + name;
                }

                return name;
            }
        }

        /// <summary>
        /// Produces C# expression text rather than a plain name: with containers "Api" then "Users"
        /// it yields "new Api.Users(this.connector).Get", and a top-level operation yields just its
        /// Id.
        /// </summary>
        internal string MethodName
        {
            get
            {
                string GetPath(OperationContainer c)
                {
                    if (c.Container != null)
                    {
                        return GetPath(c.Container) + "." + c.Id;
                    }

                    return c.Id;
                }

                if (Container != null)
                {
                    return "new " + GetPath(Container) + "(this.connector)." + Id;
                }

                return Id;
            }
        }

        /// <summary>
        /// 65001 is the Windows code page number for UTF-8.
        /// </summary>
        [DataMember]
        [Category("Advanced")]
        [DisplayName("Content encoding codepage")]
        public int ContentEncodingCodepage { get; set; } = 65001;

        /// <summary>
        /// Makes a copy under a new Id in the same project and container. The headers, Input and
        /// Output are cloned, AllowedContentTypes gets a new array, and AuthorizationConfigurations
        /// gets a new list holding the same items. RequiredOperations and TestSession are not
        /// carried over.
        /// </summary>
        public Operation Clone(string newIdentifier)
        {
            // Initializers run in order: HttpMethod is assigned after Method, so the raw string
            // wins. ContentType is written into the constructor's entity group, which the cloned
            // EntityHeaders then replaces.
            var op = new Operation(RestProject, Container)
            {
                Id = newIdentifier,
                AbsoultePath = AbsoultePath,
                AllowedContentTypes = AllowedContentTypes?.Select(s => s).ToArray(),
                AuthorizationConfigurations = new List<OperationSecurityConfiguration>(AuthorizationConfigurations),
                CanBeRepeated = CanBeRepeated,
                ContentEncodingCodepage = ContentEncodingCodepage,
                DisplayName = DisplayName,
                Description = Description,
                IsInternal = IsInternal,
                Resource = Resource,
                Method = Method,
                HttpMethod = HttpMethod,
                ContentType = ContentType,
                GeneralHeaders = GeneralHeaders.Clone(),
                EntityHeaders = EntityHeaders.Clone(),
                RequestHeaders = RequestHeaders.Clone(),
                ResponseHeaders = ResponseHeaders.Clone(),
                SecurityMode = SecurityMode
            };
            // Input and Output are cloned after construction so they can be bound to the new
            // operation as owner.
            op.Input = Input.Clone(op);
            op.Output = Output.Clone(op);
            return op;
        }

        /// <summary>
        ///     Gets the complete path to this resource relative to the base url, i.e.
        ///     relative path of all resources relative to this, including trailing slashes
        ///     if needed. If AbsolutePath is true, just returns the Resource. It might be necessary
        ///     to handle the special cases in calling code, however if the URL is absolute, return Resource as is.
        /// </summary>
        /// <returns></returns>
        internal string GetCompletePath()
        {
            // Resource is trimmed only at its start, so a trailing slash in it is kept.
            if (AbsoultePath)
            {
                return Resource;
            }

            // A Resource that is already an absolute URI bypasses all path joining.
            if (Uri.TryCreate(Resource, UriKind.Absolute, out var u))
            {
                return Resource;
            }

            var paths = new List<string>();
            // Containers with a blank Path add no segment; the walk collects them from nearest to
            // root, hence the Reverse below.
            for (var next = Container; next != null; next = next.Container)
            {
                if (!string.IsNullOrWhiteSpace(next.Path))
                {
                    paths.Add(next.Path);
                }
            }


            paths.Reverse();

            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(RestProject.BasePath))
            {
                sb.Append(RestProject.BasePath.TrimEnd('/'));
            }

            foreach (var p in paths)
            {
                sb.Append('/');
                sb.Append(p.Trim('/'));
            }

            sb.Append('/');
            sb.Append(Resource.TrimStart('/'));

            return sb.ToString();
        }

        public override string ToString()
        {
            return Id + " (" + DisplayName + ") -- " + HttpMethod;
        }

        [DataMember]
        [DisplayName("Display name")]
        [Description("How this operation is presented")]
        [Category("General")]
        public string DisplayName { get; set; } = "";

        [DataMember]
        [Category("General")]
        [Description("A general description about the operation")]
        public string Description { get; set; } = "";

        /// <summary>
        /// Value equality over configuration, not over placement: Container, RestProject,
        /// RequiredOperations, TestSession and AbsoultePath are not compared.
        /// </summary>
        public bool Equals(Operation other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A null list equals only another null list; two present lists must hold equal
            // elements in the same order.
            if (AuthorizationConfigurations == null && other.AuthorizationConfigurations != null)
                return false;
            if (AuthorizationConfigurations != null && other.AuthorizationConfigurations == null)
                return false;
            if (AuthorizationConfigurations != null && other.AuthorizationConfigurations != null)
            {
                if (!AuthorizationConfigurations.SequenceEqual(other.AuthorizationConfigurations))
                    return false;
            }

            if (AllowedContentTypes == null && other.AllowedContentTypes != null)
                return false;
            if (AllowedContentTypes != null && other.AllowedContentTypes == null)
                return false;
            if (AllowedContentTypes != null && other.AllowedContentTypes != null)
            {
                if (!AllowedContentTypes.SequenceEqual(other.AllowedContentTypes))
                    return false;
            }

            // Compares the backing id field, so an operation whose Id has never been read still
            // compares as blank instead of generating a value.
            return string.Equals(id, other.id) && string.Equals(HttpMethod, other.HttpMethod) &&
                   string.Equals(Resource, other.Resource) && CanBeRepeated == other.CanBeRepeated &&
                   string.Equals(DisplayName, other.DisplayName) && string.Equals(Description, other.Description) &&
                   ContentEncodingCodepage == other.ContentEncodingCodepage &&
                   Equals(GeneralHeaders, other.GeneralHeaders) &&
                   Equals(RequestHeaders, other.RequestHeaders) &&
                   Equals(EntityHeaders, other.EntityHeaders) && Equals(ResponseHeaders, other.ResponseHeaders) &&
                   Equals(Input, other.Input) && Equals(Output, other.Output) && SecurityMode == other.SecurityMode &&
                   IsInternal == other.IsInternal;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so a subclass instance never equals a base
            // Operation.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((Operation) obj);
        }

        /// <summary>
        /// Equal operations trivially share this hash, but hash-based collections and Distinct put
        /// every operation in one bucket and decide by Equals alone.
        /// </summary>
        public override int GetHashCode()
        {
            // Can't be implemented due to headers and parameters
            return -1;
        }

        /// <summary>
        /// Resolves to the static object.Equals, which returns true for two nulls and false for one
        /// null before calling the virtual Equals.
        /// </summary>
        public static bool operator ==(Operation left, Operation right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Operation left, Operation right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// The context list should hold the other operations only; if it contains this operation,
        /// the duplicate check reports it against itself. A valid operation yields an empty list.
        /// </summary>
        public List<string> Validate(List<Operation> context)
        {
            var issues = new List<string>();
            // Reading Id here generates an identifier if it was blank, so a blank Id is never
            // reported as invalid on that ground.
            if (!ConnectorProject.IsValidIdentifier(Id))
            {
                issues.Add("Invalid Identifier");
            }

            if (context.Any(op => op.Id == Id))
            {
                issues.Add("There is already an operation with id " + Id);
            }

            if (string.IsNullOrWhiteSpace(Resource))
            {
                issues.Add("Operation must have a Resource (Path)");
            }

            return issues;
        }

        /// <summary>
        /// Syncs Path parameters with the {name} placeholders in Resource, e.g.
        /// "/api/{controller}/{id}" yields "controller" and "id".
        /// </summary>
        internal void RefreshPathParameters()
        {
            var urlParams = new List<string>();
            // The lazy match stops at the first closing brace and cannot contain "{", so each
            // placeholder is captured separately.
            foreach (Match m in Regex.Matches(Resource, @"(?:\{)(?<paramName>[^\{]+?)(?:\})"))
            {
                string paramName = m.Groups["paramName"].Value;
                urlParams.Add(paramName);
            }

            // Only Path parameters whose name no longer appears in Resource are removed;
            // parameters of other kinds are kept.
            Input.AllParameters.RemoveAll(parameter =>
                                              parameter.ParameterKind == ParameterKind.Path &&
                                              !urlParams.Contains(parameter.Name));
            foreach (var urlParam in urlParams)
            {
                // A parameter of any kind with the same name blocks adding the path parameter.
                if (!Input.AllParameters.Any(p => p.Name == urlParam))
                {
                    Input.AllParameters.Add(new PathParameter {Name = urlParam, DisplayName = urlParam});
                }
            }
        }

        /// <summary>
        /// Holds members present in the serialized data but not known to this contract, so they can
        /// be written back on the next save.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// Replaces inputs, outputs, header groups and authorization settings with fresh empty
        /// ones, while Id, Resource, method, container and RequiredOperations stay as they were.
        /// </summary>
        public void Reset()
        {
            Input = new OperationInput(this);
            Output = new OperationOutput(this);
            GeneralHeaders = new GeneralHeaders();
            RequestHeaders = new RequestHeaders();
            EntityHeaders = new EntityHeaders();
            ResponseHeaders = new ResponseHeaders();

            AuthorizationConfigurations = new List<OperationSecurityConfiguration>();
        }
    }
}
