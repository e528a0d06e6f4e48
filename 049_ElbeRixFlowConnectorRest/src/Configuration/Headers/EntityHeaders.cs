/*
 * Models a REST operation's HTTP entity headers as eleven fixed, named slots, each holding one
 * EntityHeader subclass. Outside serialization, every slot getter creates a default header on
 * first read, so callers can read any slot without null checks. The isSerializing flag is raised
 * in OnSerializing and cleared in OnSerialized, and it switches that lazy creation off. While it
 * is raised, headers with no value and no input use are pruned and written as null. The indexer
 * maps a header's Name to its slot and stores clones on set, and the filtered sequences pick slots
 * by input use, output use, value or computed type, always in one fixed order.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    /// <summary>
    /// Base for the entity headers. Subclasses supply their own Clone, and the two shown fix Name
    /// in their constructors. IsReference = true makes the data contract serializer write each
    /// instance once and refer to it by id wherever else it occurs.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public abstract class EntityHeader : Header
    {
        /// <summary>
        /// Each subclass returns a new instance of its own type. The EntityHeaders indexer and
        /// Clone cast the result back to the concrete slot type, so returning any other type there
        /// would throw InvalidCastException.
        /// </summary>
        public abstract EntityHeader Clone();

        /// <summary>
        /// == binds before | and | before ||, so this reads (Value not empty | computed) ||
        /// AllowOverride; the non-short-circuit | only means both sides are evaluated. A whitespace
        /// Value such as "  " is not empty here, so it counts as requested, unlike in HasValue.
        /// </summary>
        public override bool RequestedToBeIncludedInInput =>
            (!string.IsNullOrEmpty(Value) | ParameterType == ParameterType.Computed || AllowOverride);

        /// <summary>
        /// With this rule, entity headers are never offered as output, so the EntityHeaders output
        /// filter yields nothing for subclasses that keep it.
        /// </summary>
        public override bool RequestedToBeIncludedInOutput => false;
    }



    /// <summary>
    /// Uses one strongly typed property per header instead of a list, so each of the eleven header
    /// names can occur at most once per container.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public class EntityHeaders : IHeaderContainer<EntityHeader>, IEquatable<EntityHeaders>
    {
        /// <summary>
        /// True only between the OnSerializing and OnSerialized callbacks. While it is set, getters
        /// return null slots as null instead of creating defaults.
        /// </summary>
        private bool isSerializing = false;
        /// <summary>
        /// Backing fields for the eleven slots. Null means either not yet read or pruned during
        /// serialization.
        /// </summary>
        private Allow _Allow;
        private ContentDisposition _ContentDisposition;
        private ContentEncoding _ContentEncoding;
        private ContentLanguage _ContentLanguage;
        private ContentLength _ContentLength;
        private ContentLocation _ContentLocation;
        private ContentMD5 _ContentMD5;
        private ContentRange _ContentRange;
        private ContentType _ContentType;
        private Expires _Expires;
        private LastModified _LastModified;

        [System.Runtime.Serialization.DataMemberAttribute]
        public Allow Allow
        {
            // The pattern used by every slot: a default header is created on first read unless
            // serialization is under way, so outside serialization this never returns null.
            get
            {
                if (_Allow == null && !isSerializing)
                {
                    _Allow = new Allow();
                }
                return _Allow;
            }
            // Accepts null; the next read outside serialization then puts a fresh default in its
            // place.
            set
            {
                _Allow = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ContentDisposition ContentDisposition
        {
            get
            {
                if (_ContentDisposition == null && !isSerializing)
                {
                    _ContentDisposition = new ContentDisposition();
                }
                return _ContentDisposition;
            }
            set
            {
                _ContentDisposition = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ContentEncoding ContentEncoding
        {
            get
            {
                if (_ContentEncoding == null && !isSerializing)
                {
                    _ContentEncoding = new ContentEncoding();
                }
                return _ContentEncoding;
            }
            set
            {
                _ContentEncoding = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ContentLanguage ContentLanguage
        {
            get
            {
                if (_ContentLanguage == null && !isSerializing)
                {
                    _ContentLanguage = new ContentLanguage();
                }
                return _ContentLanguage;
            }
            set
            {
                _ContentLanguage = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ContentLength ContentLength
        {
            get
            {
                if (_ContentLength == null && !isSerializing)
                {
                    _ContentLength = new ContentLength();
                }
                return _ContentLength;
            }
            set
            {
                _ContentLength = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ContentLocation ContentLocation
        {
            get
            {
                if (_ContentLocation == null && !isSerializing)
                {
                    _ContentLocation = new ContentLocation();
                }
                return _ContentLocation;
            }
            set
            {
                _ContentLocation = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ContentMD5 ContentMD5
        {
            get
            {
                if (_ContentMD5 == null && !isSerializing)
                {
                    _ContentMD5 = new ContentMD5();
                }
                return _ContentMD5;
            }
            set
            {
                _ContentMD5 = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ContentRange ContentRange
        {
            get
            {
                if (_ContentRange == null && !isSerializing)
                {
                    _ContentRange = new ContentRange();
                }
                return _ContentRange;
            }
            set
            {
                _ContentRange = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ContentType ContentType
        {
            get
            {
                if (_ContentType == null && !isSerializing)
                {
                    _ContentType = new ContentType();
                }
                return _ContentType;
            }
            set
            {
                _ContentType = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public Expires Expires
        {
            get
            {
                if (_Expires == null && !isSerializing)
                {
                    _Expires = new Expires();
                }
                return _Expires;
            }
            set
            {
                _Expires = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public LastModified LastModified
        {
            get
            {
                if (_LastModified == null && !isSerializing)
                {
                    _LastModified = new LastModified();
                }
                return _LastModified;
            }
            set
            {
                _LastModified = value;
            }
        }

        /// <summary>
        /// Runs before the data contract serializer reads the members. The flag is raised first so
        /// that the getter calls below, and the serializer's own reads afterwards, see null slots
        /// as null rather than recreating them.
        /// </summary>
        [System.Runtime.Serialization.OnSerializing]
        private void OnSerializing(System.Runtime.Serialization.StreamingContext context)
        {
            isSerializing = true;
            // A slot is dropped when its header is not requested for input and its Value is null
            // or whitespace. With the base rule, a header with Value null, not computed and
            // AllowOverride false is dropped. One with Value "  " is kept, because the input check
            // treats only null or empty as missing.
            if (Allow != null && !Allow.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(Allow.Value))
            {
                // This nulling changes the live object. Once OnSerialized clears the flag, reading
                // a dropped slot yields a new default header, so other settings on the dropped
                // one, such as DisplayName or ParameterFormat, are gone.
                Allow = null;
            }
            if (ContentDisposition != null && !ContentDisposition.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(ContentDisposition.Value))
            {
                ContentDisposition = null;
            }
            if (ContentEncoding != null && !ContentEncoding.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(ContentEncoding.Value))
            {
                ContentEncoding = null;
            }
            if (ContentLanguage != null && !ContentLanguage.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(ContentLanguage.Value))
            {
                ContentLanguage = null;
            }
            if (ContentLength != null && !ContentLength.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(ContentLength.Value))
            {
                ContentLength = null;
            }
            if (ContentLocation != null && !ContentLocation.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(ContentLocation.Value))
            {
                ContentLocation = null;
            }
            if (ContentMD5 != null && !ContentMD5.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(ContentMD5.Value))
            {
                ContentMD5 = null;
            }
            if (ContentRange != null && !ContentRange.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(ContentRange.Value))
            {
                ContentRange = null;
            }
            if (ContentType != null && !ContentType.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(ContentType.Value))
            {
                ContentType = null;
            }
            if (Expires != null && !Expires.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(Expires.Value))
            {
                Expires = null;
            }
            if (LastModified != null && !LastModified.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(LastModified.Value))
            {
                LastModified = null;
            }
        }

        /// <summary>
        /// Lets lazy creation resume, so slots nulled by OnSerializing are refilled with defaults
        /// on their next read.
        /// </summary>
        [System.Runtime.Serialization.OnSerialized]
        internal void OnSerialized(System.Runtime.Serialization.StreamingContext context)
        {
            isSerializing = false;
        }

        /// <summary>
        /// Looks up the slot whose header has the same Name as the argument. The argument is used
        /// only for its Name, and the result is this container's own instance. A name outside the
        /// eleven cases returns null, and a null argument throws NullReferenceException on
        /// header.Name.
        /// </summary>
        public EntityHeader this[EntityHeader header]
        {
            get
            {
                // A C# string switch compares ordinally, so case must match exactly:
                // "content-type" falls through to default.
                switch (header.Name)
                {
                    case "Allow":
                        return Allow;
                    case "Content-Disposition":
                        return ContentDisposition;
                    case "Content-Encoding":
                        return ContentEncoding;
                    case "Content-Language":
                        return ContentLanguage;
                    case "Content-Length":
                        return ContentLength;
                    case "Content-Location":
                        return ContentLocation;
                    case "Content-MD5":
                        return ContentMD5;
                    case "Content-Range":
                        return ContentRange;
                    case "Content-Type":
                        return ContentType;
                    case "Expires":
                        return Expires;
                    case "Last-Modified":
                        return LastModified;
                    default:
                        return null;
                }
            }
            // The indexer key is ignored on set. The slot is chosen by value.Name and receives
            // value.Clone(), so later changes to value do not reach this container. An unknown
            // Name stores nothing and raises no error.
            set
            {
                switch (value.Name)
                {
                    case "Allow":
                        Allow = (Allow)value.Clone();
                        break;

                    case "Content-Disposition":
                        ContentDisposition = (ContentDisposition)value.Clone();
                        break;

                    case "Content-Encoding":
                        ContentEncoding = (ContentEncoding)value.Clone();
                        break;

                    case "Content-Language":
                        ContentLanguage = (ContentLanguage)value.Clone();
                        break;

                    case "Content-Length":
                        ContentLength = (ContentLength)value.Clone();
                        break;

                    case "Content-Location":
                        ContentLocation = (ContentLocation)value.Clone();
                        break;

                    case "Content-MD5":
                        ContentMD5 = (ContentMD5)value.Clone();
                        break;

                    case "Content-Range":
                        ContentRange = (ContentRange)value.Clone();
                        break;

                    case "Content-Type":
                        ContentType = (ContentType)value.Clone();
                        break;

                    case "Expires":
                        Expires = (Expires)value.Clone();
                        break;

                    case "Last-Modified":
                        LastModified = (LastModified)value.Clone();
                        break;
                }
            }
        }

        /// <summary>
        /// Reads every slot through its getter, so empty slots are filled with defaults first and
        /// the copy always has all eleven headers set. Allow and ContentDisposition clones also get
        /// newly generated ComputedParameterCode identifiers, so the copy does not share those with
        /// the source.
        /// </summary>
        public EntityHeaders Clone()
        {
            return new EntityHeaders
            {
                Allow = (Allow)Allow.Clone(),
                ContentDisposition = (ContentDisposition)ContentDisposition.Clone(),
                ContentEncoding = (ContentEncoding)ContentEncoding.Clone(),
                ContentLanguage = (ContentLanguage)ContentLanguage.Clone(),
                ContentLength = (ContentLength)ContentLength.Clone(),
                ContentLocation = (ContentLocation)ContentLocation.Clone(),
                ContentMD5 = (ContentMD5)ContentMD5.Clone(),
                ContentRange = (ContentRange)ContentRange.Clone(),
                ContentType = (ContentType)ContentType.Clone(),
                Expires = (Expires)Expires.Clone(),
                LastModified = (LastModified)LastModified.Clone(),
            };
        }

        /// <summary>
        /// Yields the live slot instances in a fixed order, Allow first and LastModified last,
        /// which is also the order the filters below use. Getters run as the sequence is
        /// enumerated, so enumerating fills empty slots.
        /// </summary>
        public IEnumerable<EntityHeader> AllHeaders
        {
            get
            {
                yield return Allow;
                yield return ContentDisposition;
                yield return ContentEncoding;
                yield return ContentLanguage;
                yield return ContentLength;
                yield return ContentLocation;
                yield return ContentMD5;
                yield return ContentRange;
                yield return ContentType;
                yield return Expires;
                yield return LastModified;
            }
        }

        /// <summary>
        /// Keeps a header when its own RequestedToBeIncludedInOutput is true. For header types that
        /// keep the EntityHeader rule this is always false, so they never appear.
        /// </summary>
        public IEnumerable<EntityHeader> RequestedToBeIncludedInOutput
        {
            get
            {
                if (Allow.RequestedToBeIncludedInOutput)
                {
                    yield return Allow;
                }
                if (ContentDisposition.RequestedToBeIncludedInOutput)
                {
                    yield return ContentDisposition;
                }
                if (ContentEncoding.RequestedToBeIncludedInOutput)
                {
                    yield return ContentEncoding;
                }
                if (ContentLanguage.RequestedToBeIncludedInOutput)
                {
                    yield return ContentLanguage;
                }
                if (ContentLength.RequestedToBeIncludedInOutput)
                {
                    yield return ContentLength;
                }
                if (ContentLocation.RequestedToBeIncludedInOutput)
                {
                    yield return ContentLocation;
                }
                if (ContentMD5.RequestedToBeIncludedInOutput)
                {
                    yield return ContentMD5;
                }
                if (ContentRange.RequestedToBeIncludedInOutput)
                {
                    yield return ContentRange;
                }
                if (ContentType.RequestedToBeIncludedInOutput)
                {
                    yield return ContentType;
                }
                if (Expires.RequestedToBeIncludedInOutput)
                {
                    yield return Expires;
                }
                if (LastModified.RequestedToBeIncludedInOutput)
                {
                    yield return LastModified;
                }
            }
        }

        /// <summary>
        /// Applies each header's input rule, which in the base class accepts a non-empty Value, a
        /// computed ParameterType or AllowOverride.
        /// </summary>
        public IEnumerable<EntityHeader> RequestedToBeIncludedInInput
        {
            get
            {
                if (Allow.RequestedToBeIncludedInInput)
                {
                    yield return Allow;
                }
                if (ContentDisposition.RequestedToBeIncludedInInput)
                {
                    yield return ContentDisposition;
                }
                if (ContentEncoding.RequestedToBeIncludedInInput)
                {
                    yield return ContentEncoding;
                }
                if (ContentLanguage.RequestedToBeIncludedInInput)
                {
                    yield return ContentLanguage;
                }
                if (ContentLength.RequestedToBeIncludedInInput)
                {
                    yield return ContentLength;
                }
                if (ContentLocation.RequestedToBeIncludedInInput)
                {
                    yield return ContentLocation;
                }
                if (ContentMD5.RequestedToBeIncludedInInput)
                {
                    yield return ContentMD5;
                }
                if (ContentRange.RequestedToBeIncludedInInput)
                {
                    yield return ContentRange;
                }
                if (ContentType.RequestedToBeIncludedInInput)
                {
                    yield return ContentType;
                }
                if (Expires.RequestedToBeIncludedInInput)
                {
                    yield return Expires;
                }
                if (LastModified.RequestedToBeIncludedInInput)
                {
                    yield return LastModified;
                }
            }
        }

        /// <summary>
        /// Tests with IsNullOrWhiteSpace, so a whitespace-only Value is left out here even though
        /// the base input rule still counts it.
        /// </summary>
        public IEnumerable<EntityHeader> HasValue
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Allow.Value))
                {
                    yield return Allow;
                }
                if (!string.IsNullOrWhiteSpace(ContentDisposition.Value))
                {
                    yield return ContentDisposition;
                }
                if (!string.IsNullOrWhiteSpace(ContentEncoding.Value))
                {
                    yield return ContentEncoding;
                }
                if (!string.IsNullOrWhiteSpace(ContentLanguage.Value))
                {
                    yield return ContentLanguage;
                }
                if (!string.IsNullOrWhiteSpace(ContentLength.Value))
                {
                    yield return ContentLength;
                }
                if (!string.IsNullOrWhiteSpace(ContentLocation.Value))
                {
                    yield return ContentLocation;
                }
                if (!string.IsNullOrWhiteSpace(ContentMD5.Value))
                {
                    yield return ContentMD5;
                }
                if (!string.IsNullOrWhiteSpace(ContentRange.Value))
                {
                    yield return ContentRange;
                }
                if (!string.IsNullOrWhiteSpace(ContentType.Value))
                {
                    yield return ContentType;
                }
                if (!string.IsNullOrWhiteSpace(Expires.Value))
                {
                    yield return Expires;
                }
                if (!string.IsNullOrWhiteSpace(LastModified.Value))
                {
                    yield return LastModified;
                }
            }
        }

        /// <summary>
        /// Selects by HeaderParameterType, a different property from the ParameterType that the
        /// base input rule checks.
        /// </summary>
        public IEnumerable<EntityHeader> IsComputed
        {
            get
            {
                if (Allow.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return Allow;
                }
                if (ContentDisposition.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return ContentDisposition;
                }
                if (ContentEncoding.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return ContentEncoding;
                }
                if (ContentLanguage.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return ContentLanguage;
                }
                if (ContentLength.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return ContentLength;
                }
                if (ContentLocation.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return ContentLocation;
                }
                if (ContentMD5.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return ContentMD5;
                }
                if (ContentRange.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return ContentRange;
                }
                if (ContentType.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return ContentType;
                }
                if (Expires.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return Expires;
                }
                if (LastModified.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return LastModified;
                }
            }
        }

        /// <summary>
        /// Compares slot by slot with static object.Equals, which treats two nulls as equal and
        /// otherwise calls the header's own Equals, so the result follows how the header types
        /// define equality. Because slots are read through getters, comparing creates defaults on
        /// both sides first.
        /// </summary>
        public bool Equals(EntityHeaders other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Equals(Allow, other.Allow) && Equals(ContentDisposition, other.ContentDisposition) && Equals(ContentEncoding, other.ContentEncoding) && Equals(ContentLanguage, other.ContentLanguage) && Equals(ContentLength, other.ContentLength) && Equals(ContentLocation, other.ContentLocation) && Equals(ContentMD5, other.ContentMD5) && Equals(ContentRange, other.ContentRange) && Equals(ContentType, other.ContentType) && Equals(Expires, other.Expires) && Equals(LastModified, other.LastModified);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so an instance of a subclass of EntityHeaders
            // never equals a plain EntityHeaders.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((EntityHeaders)obj);
        }

        /// <summary>
        /// A constant gives equal instances equal hash codes whatever their headers hold. It also
        /// puts every instance in the same bucket of a hash set or dictionary, which leaves Equals
        /// to do all the work.
        /// </summary>
        public override int GetHashCode()
        {
            return -1;
        }

        /// <summary>
        /// Goes through static object.Equals: two nulls are equal and one null is not. Otherwise
        /// the Equals(object) override decides; != is its exact negation.
        /// </summary>
        public static bool operator ==(EntityHeaders left, EntityHeaders right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(EntityHeaders left, EntityHeaders right)
        {
            return !Equals(left, right);
        }
    }

    /// <summary>
    /// The Allow slot header. Its constructor fixes Name to the string the EntityHeaders indexer
    /// switches on.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public class Allow : EntityHeader
    {
        public Allow()
        {
            Name = "Allow";
            IsMandatory = false;
        }
        /// <summary>
        /// Copies the configured properties by assignment; Name is not copied but set again by the
        /// constructor. ComputedParameterCode is always a new object. Its Code is the source's
        /// Code, or empty when the source has none. Its Identifier is "ComputedParameter_" plus a
        /// fresh GUID as 32 hex digits without hyphens, so two clones never share an identifier.
        /// </summary>
        public override EntityHeader Clone()
        {
            return new Allow()
            {
                ClassName = ClassName,
                Value = Value,
                AllowOverride = AllowOverride,
                Inherited = Inherited,
                DisplayName = DisplayName,
                ParameterType = ParameterType,
                IsMandatory = IsMandatory,
                ParameterFormat = ParameterFormat,
                ValueRestrictions = ValueRestrictions,
                DefaultValue = DefaultValue,
                ComputedParameterCode = new ComputedParameterCode()
                {
                    Code = ComputedParameterCode?.Code ?? string.Empty,
                    Identifier = "ComputedParameter_" + Guid.NewGuid().ToString("N"),
                },
            };
        }

    }

    /// <summary>
    /// Same shape as Allow under the name Content-Disposition. Its Clone follows the same copying
    /// rules, including the fresh ComputedParameterCode identifier.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://elberix.se/connector/rest/1.1", IsReference = true)]
    public class ContentDisposition : EntityHeader
    {
        public ContentDisposition()
        {
            Name = "Content-Disposition";
            IsMandatory = false;
        }
        public override EntityHeader Clone()
        {
            return new ContentDisposition()
            {
                ClassName = ClassName,
                Value = Value,
                AllowOverride = AllowOverride,
                Inherited = Inherited,
                DisplayName = DisplayName,
                ParameterType = ParameterType,
                IsMandatory = IsMandatory,
                ParameterFormat = ParameterFormat,
                ValueRestrictions = ValueRestrictions,
                DefaultValue = DefaultValue,
                ComputedParameterCode = new ComputedParameterCode()
                {
                    Code = ComputedParameterCode?.Code ?? string.Empty,
                    Identifier = "ComputedParameter_" + Guid.NewGuid().ToString("N"),
                },
            };
        }
    }
}
