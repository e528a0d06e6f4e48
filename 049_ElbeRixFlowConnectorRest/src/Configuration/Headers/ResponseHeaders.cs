/*
 * Holds one slot for each of nine response header types, and reading an empty slot hands out a
 * default instance, so callers need no null checks. The indexer finds and replaces headers by
 * their Name and stores copies. The filtered sequences read the same properties in one fixed
 * order. Before serialization, headers with no value and no output request are cleared and a flag
 * stops the getters from recreating them, so they are written as null; once serialization ends,
 * the next read recreates them as defaults.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    /// <inheritdoc cref="IHeaderContainer{Configuration.Headers.ResponseHeader}" />
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public class ResponseHeaders : IHeaderContainer<ResponseHeader>, IEquatable<ResponseHeaders>
    {
        #region not serialized, is used to make sure there is always at least one header per method. If the header is read-only, it will not get serialized.
        /// <summary>
        /// True only between OnSerializing and OnSerialized. While it is set, the property getters
        /// return null for an empty slot instead of creating a default header.
        /// </summary>
        private bool isSerializing;
        /// <summary>
        /// The backing fields for the nine header properties stay null until a property is first
        /// read or assigned. They carry no DataMember attribute, so only the properties are
        /// serialized.
        /// </summary>
        AcceptRanges _AcceptRanges;
        Age _Age;
        ETag _ETag;
        Location _Location;
        ProxyAuthenticate _ProxyAuthenticate;
        RetryRetry _RetryRetry;
        Server _Server;
        Vary _Vary;
        WWWAuthenticate _WWWAuthenticate;

        /// <summary>
        /// Drops headers that are neither requested in output nor have a value before serialization.
        /// </summary>
        /// <param name="context">unused, supplied by serializer</param>
        [OnSerializing]
        void OnSerializing(StreamingContext context)
        {
            // The flag must go up before the checks below; otherwise each null check would read
            // through a getter that creates a new default header, and no slot could stay null.
            isSerializing = true;

            // A header is dropped only when both conditions hold: it is not requested in output,
            // and its Value is null, empty or whitespace. For example, Value "bytes" keeps it,
            // while Value " " with no output request clears it. Other settings of a dropped
            // header, such as DisplayName, are not restored later.
            if (AcceptRanges != null && !AcceptRanges.RequestedToBeIncludedInOutput && string.IsNullOrWhiteSpace(AcceptRanges.Value))
            {
                AcceptRanges = null;
            }
            if (Age != null && !Age.RequestedToBeIncludedInOutput && string.IsNullOrWhiteSpace(Age.Value))
            {
                Age = null;
            }
            if (ETag != null && !ETag.RequestedToBeIncludedInOutput && string.IsNullOrWhiteSpace(ETag.Value))
            {
                ETag = null;
            }
            if (Location != null && !Location.RequestedToBeIncludedInOutput && string.IsNullOrWhiteSpace(Location.Value))
            {
                Location = null;
            }
            if (ProxyAuthenticate != null && !ProxyAuthenticate.RequestedToBeIncludedInOutput && string.IsNullOrWhiteSpace(ProxyAuthenticate.Value))
            {
                ProxyAuthenticate = null;
            }
            if (RetryRetry != null && !RetryRetry.RequestedToBeIncludedInOutput && string.IsNullOrWhiteSpace(RetryRetry.Value))
            {
                RetryRetry = null;
            }
            if (Server != null && !Server.RequestedToBeIncludedInOutput && string.IsNullOrWhiteSpace(Server.Value))
            {
                Server = null;
            }
            if (Vary != null && !Vary.RequestedToBeIncludedInOutput && string.IsNullOrWhiteSpace(Vary.Value))
            {
                Vary = null;
            }
            // The same rule is applied to each of the nine slots; the checks touch separate
            // fields, so their order doesn't matter.
            if (WWWAuthenticate != null && !WWWAuthenticate.RequestedToBeIncludedInOutput && string.IsNullOrWhiteSpace(WWWAuthenticate.Value))
            {
                WWWAuthenticate = null;
            }
        }

        /// <summary>
        /// Resets the serializing flag once serialization has finished.
        /// </summary>
        /// <param name="context">unused, supplied by serializer</param>
        [OnSerialized]
        internal void OnSerialized(StreamingContext context)
        {
            // From here on, reading a property cleared in OnSerializing yields a new default
            // header instead of null.
            isSerializing = false;
        }
        #endregion

        /// <inheritdoc />
        public ResponseHeader this[ResponseHeader header]
        {
            // Looks up the slot by the passed header's Name, not by its type or reference, and
            // returns the stored instance itself, so editing the result edits this container. A
            // null header throws NullReferenceException on header.Name.
            get
            {
                // String switch cases compare ordinally and case-sensitively, so "age" or "etag"
                // matches nothing and falls to the default case.
                switch (header.Name)
                {
                    case "Accept-Ranges":
                        return AcceptRanges;
                    case "Age":
                        return Age;
                    case "ETag":
                        return ETag;
                    case "Location":
                        return Location;
                    case "Proxy-Authenticate":
                        return ProxyAuthenticate;
                    case "Retry-Retry":
                        return RetryRetry;
                    case "Server":
                        return Server;
                    case "Vary":
                        return Vary;
                    case "WWW-Authenticate":
                        return WWWAuthenticate;
                    default:
                        // An unknown name yields null here, unlike the properties, which never
                        // return null outside serialization.
                        return null;
                }
            }
            // The indexer's own argument is not used here: value.Name alone chooses the slot, so
            // headers[anyHeader] = vary replaces the Vary slot. The slot receives a clone, so
            // later edits to value don't reach the container. An unknown name is silently ignored.
            // A header whose Name belongs to another slot's type fails the cast with
            // InvalidCastException.
            set
            {
                switch (value.Name)
                {
                    case "Accept-Ranges":
                        AcceptRanges = (AcceptRanges)value.Clone();
                        break;
                    case "Age":
                        Age = (Age)value.Clone();
                        break;
                    case "ETag":
                        ETag = (ETag)value.Clone();
                        break;
                    case "Location":
                        Location = (Location)value.Clone();
                        break;
                    case "Proxy-Authenticate":
                        ProxyAuthenticate = (ProxyAuthenticate)value.Clone();
                        break;
                    case "Retry-Retry":
                        RetryRetry = (RetryRetry)value.Clone();
                        break;
                    case "Server":
                        Server = (Server)value.Clone();
                        break;
                    case "Vary":
                        Vary = (Vary)value.Clone();
                        break;
                    case "WWW-Authenticate":
                        WWWAuthenticate = (WWWAuthenticate)value.Clone();
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a copy of the object. 
        /// </summary>
        /// <returns></returns>
        public ResponseHeaders Clone()
        {
            // Each source property is read through its getter, which fills an empty slot with a
            // default. Outside serialization no Clone call here therefore sees null, and the copy
            // has all nine slots filled through each header's own Clone.
            return new ResponseHeaders
            {
                AcceptRanges = (AcceptRanges)AcceptRanges.Clone(),
                Age = (Age)Age.Clone(),
                ETag = (ETag)ETag.Clone(),
                Location = (Location)Location.Clone(),
                ProxyAuthenticate = (ProxyAuthenticate)ProxyAuthenticate.Clone(),
                RetryRetry = (RetryRetry)RetryRetry.Clone(),
                Server = (Server)Server.Clone(),
                Vary = (Vary)Vary.Clone(),
                WWWAuthenticate = (WWWAuthenticate)WWWAuthenticate.Clone()
            };
        }

        /// <summary>
        /// ResponseHeader configuration Accept-Ranges
        /// </summary>
        [DataMember]
        public AcceptRanges AcceptRanges
        {
            // On the first read, creates and keeps a default header, so later reads return that
            // same instance. While serializing, an empty slot stays null instead.
            get
            {
                if (_AcceptRanges == null && !isSerializing)
                {
                    _AcceptRanges = new AcceptRanges();
                }
                return _AcceptRanges;
            }
            set
            {
                // Null is accepted; the next read outside serialization replaces it with a new
                // default AcceptRanges.
                _AcceptRanges = value;
            }
        }

        /// <summary>
        /// ResponseHeader configuration Age
        /// </summary>
        [DataMember]
        public Age Age
        {
            // Same lazy pattern as AcceptRanges: a default Age is created on the first read unless
            // serialization is in progress.
            get
            {
                if (_Age == null && !isSerializing)
                {
                    _Age = new Age();
                }
                return _Age;
            }
            set
            {
                _Age = value;
            }
        }

        /// <summary>
        /// ResponseHeader configuration ETag
        /// </summary>
        [DataMember]
        public ETag ETag
        {
            // Lazily creates a default ETag, except while serializing, when a slot cleared by
            // OnSerializing must read as null.
            get
            {
                if (_ETag == null && !isSerializing)
                {
                    _ETag = new ETag();
                }
                return _ETag;
            }
            set
            {
                _ETag = value;
            }
        }

        /// <summary>
        /// ResponseHeader configuration Location
        /// </summary>
        [DataMember]
        public Location Location
        {
            get
            {
                if (_Location == null && !isSerializing)
                {
                    _Location = new Location();
                }
                return _Location;
            }
            set
            {
                _Location = value;
            }
        }

        /// <summary>
        /// ResponseHeader configuration Proxy-Authenticate
        /// </summary>
        [DataMember]
        public ProxyAuthenticate ProxyAuthenticate
        {
            get
            {
                if (_ProxyAuthenticate == null && !isSerializing)
                {
                    _ProxyAuthenticate = new ProxyAuthenticate();
                }
                return _ProxyAuthenticate;
            }
            set
            {
                _ProxyAuthenticate = value;
            }
        }

        /// <summary>
        /// ResponseHeader configuration Retry-Retry
        /// </summary>
        [DataMember]
        public RetryRetry RetryRetry
        {
            // The RetryRetry slot follows the same rule; a default created here has Name
            // "Retry-Retry" and IsMandatory false.
            get
            {
                if (_RetryRetry == null && !isSerializing)
                {
                    _RetryRetry = new RetryRetry();
                }
                return _RetryRetry;
            }
            set
            {
                _RetryRetry = value;
            }
        }

        /// <summary>
        /// ResponseHeader configuration Server
        /// </summary>
        [DataMember]
        public Server Server
        {
            get
            {
                if (_Server == null && !isSerializing)
                {
                    _Server = new Server();
                }
                return _Server;
            }
            set
            {
                _Server = value;
            }
        }

        /// <summary>
        /// ResponseHeader configuration Vary
        /// </summary>
        [DataMember]
        public Vary Vary
        {
            get
            {
                if (_Vary == null && !isSerializing)
                {
                    _Vary = new Vary();
                }
                return _Vary;
            }
            set
            {
                _Vary = value;
            }
        }

        /// <summary>
        /// ResponseHeader configuration WWW-Authenticate
        /// </summary>
        [DataMember]
        public WWWAuthenticate WWWAuthenticate
        {
            // The WWWAuthenticate slot uses the same lazy creation and serialization guard as the
            // other eight.
            get
            {
                if (_WWWAuthenticate == null && !isSerializing)
                {
                    _WWWAuthenticate = new WWWAuthenticate();
                }
                return _WWWAuthenticate;
            }
            set
            {
                _WWWAuthenticate = value;
            }
        }


        #region interface implementation

        /// <inheritdoc />
        public IEnumerable<ResponseHeader> AllHeaders
        {
            get
            {
                // Yields the nine headers in a fixed order through the getters, so outside
                // serialization none is null and enumerating fills any empty slot. The sequence is
                // rebuilt on each enumeration and shows the current slots.
                yield return AcceptRanges;
                yield return Age;
                yield return ETag;
                yield return Location;
                yield return ProxyAuthenticate;
                yield return RetryRetry;
                yield return Server;
                yield return Vary;
                yield return WWWAuthenticate;
            }
        }

        /// <inheritdoc />
        public IEnumerable<ResponseHeader> RequestedToBeIncludedInOutput
        {
            get
            {
                // Keeps the same fixed order, filtered by each header's own output flag; if only
                // Age and Vary have it set, exactly those two are yielded. Each getter call may
                // first create a default header, whose flag then decides.
                if (AcceptRanges.RequestedToBeIncludedInOutput) yield return AcceptRanges;
                if (Age.RequestedToBeIncludedInOutput) yield return Age;
                if (ETag.RequestedToBeIncludedInOutput) yield return ETag;
                if (Location.RequestedToBeIncludedInOutput) yield return Location;
                if (ProxyAuthenticate.RequestedToBeIncludedInOutput) yield return ProxyAuthenticate;
                if (RetryRetry.RequestedToBeIncludedInOutput) yield return RetryRetry;
                if (Server.RequestedToBeIncludedInOutput) yield return Server;
                if (Vary.RequestedToBeIncludedInOutput) yield return Vary;
                if (WWWAuthenticate.RequestedToBeIncludedInOutput) yield return WWWAuthenticate;
            }
        }

        /// <inheritdoc />
        public IEnumerable<ResponseHeader> RequestedToBeIncludedInInput
        {
            get
            {
                // ResponseHeader fixes RequestedToBeIncludedInInput to false, so a header appears
                // here only if its own class overrides that; AcceptRanges through Vary do not.
                if (AcceptRanges.RequestedToBeIncludedInInput) yield return AcceptRanges;
                if (Age.RequestedToBeIncludedInInput) yield return Age;
                if (ETag.RequestedToBeIncludedInInput) yield return ETag;
                if (Location.RequestedToBeIncludedInInput) yield return Location;
                if (ProxyAuthenticate.RequestedToBeIncludedInInput) yield return ProxyAuthenticate;
                if (RetryRetry.RequestedToBeIncludedInInput) yield return RetryRetry;
                if (Server.RequestedToBeIncludedInInput) yield return Server;
                if (Vary.RequestedToBeIncludedInInput) yield return Vary;
                if (WWWAuthenticate.RequestedToBeIncludedInInput) yield return WWWAuthenticate;
            }
        }

        /// <inheritdoc />
        public IEnumerable<ResponseHeader> HasValue
        {
            get
            {
                // A Value that is null, empty or whitespace counts as no value: "none" is yielded,
                // while "  " is not. OnSerializing applies the same test.
                if (!string.IsNullOrWhiteSpace(AcceptRanges.Value)) yield return AcceptRanges;
                if (!string.IsNullOrWhiteSpace(Age.Value)) yield return Age;
                if (!string.IsNullOrWhiteSpace(ETag.Value)) yield return ETag;
                if (!string.IsNullOrWhiteSpace(Location.Value)) yield return Location;
                if (!string.IsNullOrWhiteSpace(ProxyAuthenticate.Value)) yield return ProxyAuthenticate;
                if (!string.IsNullOrWhiteSpace(RetryRetry.Value)) yield return RetryRetry;
                if (!string.IsNullOrWhiteSpace(Server.Value)) yield return Server;
                if (!string.IsNullOrWhiteSpace(Vary.Value)) yield return Vary;
                if (!string.IsNullOrWhiteSpace(WWWAuthenticate.Value)) yield return WWWAuthenticate;
            }
        }

        #endregion

        /// <inheritdoc />
        public bool Equals(ResponseHeaders other)
        {
            // A null argument is unequal, and the same reference is equal without comparing any
            // slots.
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Compares slot by slot with the static object.Equals, which treats two nulls as equal
            // and otherwise defers to the headers' own Equals. Reading the properties fills empty
            // slots with defaults on both sides first.
            return Equals(AcceptRanges, other.AcceptRanges) &&
                Equals(Age, other.Age) &&
                Equals(ETag, other.ETag) &&
                Equals(Location, other.Location) &&
                Equals(ProxyAuthenticate, other.ProxyAuthenticate) &&
                Equals(RetryRetry, other.RetryRetry) &&
                Equals(Server, other.Server) &&
                Equals(Vary, other.Vary) &&
                Equals(WWWAuthenticate, other.WWWAuthenticate);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a subclass never equals a
            // ResponseHeaders.
            if (obj.GetType() != GetType()) return false;
            return Equals((ResponseHeaders)obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // A constant hash for every instance keeps equal containers hashing alike even after
            // their headers change. Hash-based collections can then tell instances apart only
            // through Equals.
            return -1;
        }

        ///<summary>See equals method above</summary>
        public static bool operator ==(ResponseHeaders left, ResponseHeaders right)
        {
            // The static object.Equals returns true for two nulls, false when only one is null,
            // and otherwise calls the virtual Equals(object) above.
            return Equals(left, right);
        }

        ///<summary>See equals method above</summary>
        public static bool operator !=(ResponseHeaders left, ResponseHeaders right)
        {
            // The exact negation of the == operator, including its handling of nulls.
            return !Equals(left, right);
        }
    }
}
