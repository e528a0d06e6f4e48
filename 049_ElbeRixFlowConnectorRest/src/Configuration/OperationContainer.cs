/*
 * Holds one node of a tree of REST operation folders: each node keeps child containers,
 * operations, operations that must run first, and four groups of standard HTTP headers, and it is
 * saved with the data contract serializer. Each node links back to its project and its parent, and
 * IsReference on the contract lets these back links serialize as references. The serialization
 * callbacks work with the lazy header getters through the isSerializing flag, so that empty header
 * groups are written as null. Equality compares content recursively through the child lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using ElbeRix.Flow.Connector.Rest.Configuration.Headers;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// Represens either a top level folder or a folder nested in other folders, and in a folder, it can be containers and operations
    /// Typically for web services to make grouping of operations
    /// </summary>    
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    [KnownType(typeof(GeneralHeaders))]
    [KnownType(typeof(RequestHeaders))]
    [KnownType(typeof(EntityHeaders))]
    [KnownType(typeof(ResponseHeaders))]
    public class OperationContainer : IEquatable<OperationContainer>, IContainer, IHttpHeaders, IExtensibleDataObject
    {
        /// <summary>
        /// While true, the four header getters return null instead of creating a missing header
        /// group. It is set and cleared only by the serialization callbacks.
        /// </summary>
        private bool isSerializing = false;
        /// <summary>
        /// Passing no parent makes this a top-level container. Every list and header group starts
        /// empty, and Path starts as an empty string rather than null.
        /// </summary>
        public OperationContainer(ConnectorProject project, OperationContainer parentContainerOrNull = null)
        {
            RestProject = project;
            Container = parentContainerOrNull;
            Containers = new List<OperationContainer>();
            Operations = new List<Operation>();
            GeneralHeaders = new GeneralHeaders();
            EntityHeaders = new EntityHeaders();
            RequestHeaders = new RequestHeaders();
            ResponseHeaders = new ResponseHeaders();
            Path = string.Empty;
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // This is set first, so that reading a header property below cannot recreate a group
            // that is null.
            isSerializing = true;

            // Each header group that has no selected input or output header and no value is set to
            // null before writing. After OnSerialized clears the flag, the next read creates a
            // fresh empty group, so references to the old header objects no longer belong to this
            // container.
            if (ResponseHeaders != null
                && (ResponseHeaders.RequestedToBeIncludedInOutput.Any() == false && ResponseHeaders.HasValue.Any() == false))
                ResponseHeaders = null;

            if (GeneralHeaders != null
                && (GeneralHeaders.RequestedToBeIncludedInOutput.Any() == false 
                && GeneralHeaders.RequestedToBeIncludedInInput.Any() == false 
                && GeneralHeaders.HasValue.Any() == false))
                GeneralHeaders = null;

            if (EntityHeaders != null && (EntityHeaders.RequestedToBeIncludedInInput.Any() == false 
                                          && EntityHeaders.HasValue.Any() == false))
                EntityHeaders = null;

            if (RequestHeaders != null && (RequestHeaders.RequestedToBeIncludedInInput.Any() == false 
                                           && RequestHeaders.HasValue.Any() == false))
                RequestHeaders = null;
        }

        [OnSerialized]
        internal void OnSerialized(StreamingContext context)
        {
            isSerializing = false;
        }

        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // The data contract serializer does not run constructors or field initializers, so
            // data without this member would leave the list null. It is restored here as an empty
            // list.
            if (RequiredOperations == null)
                RequiredOperations = new List<Operation>();
        }

        /// <summary>
        /// Such as "Users and groups" or "Documents"
        /// </summary>
        [DataMember]
        [Category("General")]
        public string Name { get; set; }

        [DataMember]
        [Category("General")]
        public string Description { get; set; } = string.Empty;

        [DataMember]
        [Category("General")]
        public string Path { get; set; }

        private string id;

        /// <summary>
        /// Unique Id
        /// </summary>
        [DataMember]
        public string Id
        {
            get
            {
                // The Id is created on first read when it is null or blank, e.g. "RC_" followed by
                // 32 hex digits. Serializing reads this getter, so every saved container gets an
                // Id.
                if (string.IsNullOrWhiteSpace(id))
                    id = "RC_" + System.Guid.NewGuid().ToString("N");

                return id;
            }
            set { id = value; }
        }

        /// <summary>
        /// Sub containers
        /// </summary>
        [DataMember]
        [Category("Containers")]
        public List<OperationContainer> Containers { get; set; }

        /// <summary>
        /// All operations at the level of this operation
        /// </summary>
        [DataMember]
        [Category("Operations")]
        public List<Operation> Operations { get; set; }

        /// <summary>
        /// All required operations that should be run once before any operations in this container is executed
        /// </summary>
        [DataMember]        
        [DisplayName("Required operations")]
        [Category("Advanced")]
        public List<Operation> RequiredOperations { get; set; } = new List<Operation>();

        private GeneralHeaders generalHeaders;
        [DataMember]        
        [DisplayName("General headers")]
        [Category("Standard headers")]
        public GeneralHeaders GeneralHeaders
        {
            get
            {
                // This getter and the three below create a missing group on read, except during
                // serialization.
                if (generalHeaders == null && isSerializing == false)
                    generalHeaders = new GeneralHeaders();

                return generalHeaders;
            }
            set { generalHeaders = value; }
        }

        private RequestHeaders requestHeaders;
        [DataMember]
        [DisplayName("Request headers")]
        [Category("Standard headers")]
        public RequestHeaders RequestHeaders
        {
            get
            {
                if (requestHeaders == null && isSerializing == false)
                    requestHeaders = new RequestHeaders();

                return requestHeaders;
            }
            set { requestHeaders = value; }
        }

        private EntityHeaders entityHeaders;
        [DataMember]
        [DisplayName("Entity headers")]
        [Category("Standard headers")]
        public EntityHeaders EntityHeaders
        {
            get
            {
                if (entityHeaders == null && isSerializing == false)
                    entityHeaders = new EntityHeaders();

                return entityHeaders;
            }
            set { entityHeaders = value; }
        }

        private ResponseHeaders responseHeaders;
        [DataMember]
        [DisplayName("Response headers")]
        [Category("Standard headers")]
        public ResponseHeaders ResponseHeaders
        {
            get
            {
                if (responseHeaders == null && isSerializing == false)
                    responseHeaders = new ResponseHeaders();

                return responseHeaders;
            }
            set { responseHeaders = value; }
        }

        /// <summary>
        /// Builds a new list on each call, with child containers first and then the operations that
        /// implement IHttpHeaders. Union drops items that compare equal.
        /// </summary>
        public List<IHttpHeaders> Children => (Containers).Union((Operations.OfType<IHttpHeaders>())).ToList();

        public override string ToString()
        {
            // Gives text such as "Documents - containing 3 operations".
            return Name + " - containing " + Operations.Count().ToString() + " operations";
        }

        [DataMember]
        public ConnectorProject RestProject { get; set; }
        /// <summary>
        /// This is null for a top-level container. It is written as a reference back to the parent
        /// object.
        /// </summary>
        [DataMember]
        public OperationContainer Container { get; set; }

        /// <summary>
        /// Return all required operations defined on this container including all required operations from parent containers.
        /// </summary>
        public List<Operation> RequiredOperationsIncludingInherited
        {
            get
            {
                // Own required operations come first, then the parent's, then the grandparent's,
                // up to the top. Distinct keeps the first copy of each, so the nearest level wins
                // the order. Example: own [A] and parent [B, A] give [A, B].
                var a = new List<Operation>(RequiredOperations);

                var container = Container;
                while (container != null)
                {
                    a.AddRange(container.RequiredOperations);
                    container = container.Container;
                }

                return a.Distinct().ToList();
            }
        }

        /// <summary>
        /// A leading run of digits, or any run of characters other than letters, digits and
        /// underscore, becomes one underscore. Example: "3 Users &amp; groups" gives
        /// "__Users_groups", and a null Name gives "noname".
        /// </summary>
        internal string CodeName => Regex.Replace(Name ?? "noname", @"^[\d]+|[^0-9a-zA-Z_]+", "_");

        public bool Equals(OperationContainer other)
        {
            if (ReferenceEquals(null, other))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // A null list equals only another null list. Two non-null lists must hold equal items
            // in the same order, and SequenceEqual compares child containers with this same
            // method, so the check descends the whole subtree.
            if (Containers == null
                && other.Containers != null)
                return false;

            if (Containers != null
                && other.Containers == null)
                return false;

            if (Containers != null
                && other.Containers != null
                && Containers.SequenceEqual(other.Containers) == false)
                return false;

            if (Operations == null
                && other.Operations != null)
                return false;

            if (Operations != null
                && other.Operations == null)
                return false;

            if (Operations != null
                && other.Operations != null
                && Operations.SequenceEqual(other.Operations) == false)
                return false;

            // This compares the id field rather than the Id property, so it does not generate an
            // Id. Reading the header properties does create any missing header group on both
            // sides. Parent, project and required operations are not compared.
            return string.Equals(id, other.id) 
                   && string.Equals(Name, other.Name) 
                   && string.Equals(Path, other.Path) 
                   && string.Equals(Description, other.Description) 
                   && Equals(GeneralHeaders, other.GeneralHeaders) 
                   && Equals(RequestHeaders, other.RequestHeaders) 
                   && Equals(EntityHeaders, other.EntityHeaders)
                   && Equals(ResponseHeaders, other.ResponseHeaders);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An instance of a derived type never equals a base instance here, even with the same
            // content.
            if (obj.GetType() != GetType())
                return false;

            return Equals((OperationContainer)obj);
        }

        public override int GetHashCode()
        {
            // Intentionally not implemented
            return -1;
        }

        public static bool operator ==(OperationContainer left, OperationContainer right)
        {
            // The static object.Equals handles null on either side and then calls the override
            // above.
            return Equals(left, right);
        }

        public static bool operator !=(OperationContainer left, OperationContainer right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Holds elements from the serialized data that this contract does not know, so they are
        /// written back on the next save.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
}
