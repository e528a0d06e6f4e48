/*
 * Defines the abstract base for general headers and a container holding exactly nine of them, one
 * per fixed header type. Each slot is created on first read unless the container is serializing.
 * Before serialization, the serializing hooks drop slots that hold nothing useful. An indexer maps
 * a header's Name to its slot and stores clones on assignment, and the filtering enumerations walk
 * the nine slots in the same fixed order. Equality compares the slots pairwise.
 */
namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    #region Using statements

    using System.Collections.Generic;
    using System.Runtime.Serialization;

    #endregion

    /// <summary>
    /// IsReference on the contract lets the data contract serializer keep shared references instead
    /// of writing duplicate copies.
    /// </summary>
    [DataContract(Namespace = ConfigurationVersion.Namespace, IsReference = true)]
    public abstract class GeneralHeader : Header
    {
        /// <summary>
        /// Create a clone of this header, with the same values for all properties, but still a distinct entity.
        /// All concrete header classes must implement this method.
        /// </summary>
        /// <returns>A clone of this header instance.</returns>
        public abstract GeneralHeader Clone();

        /// <summary>
        /// A header counts as input when it has a non-empty Value or allows overriding. The
        /// non-short-circuit | evaluates both sides. A Value of " " counts as present here, because
        /// this check uses IsNullOrEmpty rather than IsNullOrWhiteSpace.
        /// </summary>
        public override bool RequestedToBeIncludedInInput => !string.IsNullOrEmpty(Value) | AllowOverride;

        protected GeneralHeader()
        {
        }
    }


    /// <summary>
    /// Exposes the nine general-header slots as properties backed by lazily filled fields, plus
    /// views that filter them by output, input, value or computed state.
    /// </summary>
    [DataContract(Namespace = ConfigurationVersion.Namespace, IsReference = true)]
    public class GeneralHeaders : IHeaderContainer<GeneralHeader>, System.IEquatable<GeneralHeaders>
    {
        /// <summary>
        /// This boolean is used to properly override the get-methods of each property,
        /// us to avoid that they initiate a new child object when the data-class is being serialized.
        /// </summary>
        private bool isSerializing;

        /// <summary>
        /// Sets the flag first, so that reading a slot below returns null instead of creating a
        /// default. It then clears each slot that is neither output nor input and has a blank
        /// value, which keeps it out of the serialized data. For example, a Date with Value "" and
        /// AllowOverride false is input false; if it is not output either, it is set to null. A
        /// later read outside serialization recreates it as a new default.
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            isSerializing = true;

            if (CacheControl != null)
                if (CacheControl.RequestedToBeIncludedInOutput == false &&
                    CacheControl.RequestedToBeIncludedInInput == false &&
                    string.IsNullOrWhiteSpace(CacheControl.Value))
                    CacheControl = null;
            if (Connection != null)
                if (Connection.RequestedToBeIncludedInOutput == false &&
                    Connection.RequestedToBeIncludedInInput == false &&
                    string.IsNullOrWhiteSpace(Connection.Value))
                    Connection = null;
            if (Date != null)
                if (Date.RequestedToBeIncludedInOutput == false &&
                    Date.RequestedToBeIncludedInInput == false &&
                    string.IsNullOrWhiteSpace(Date.Value))
                    Date = null;
            if (Pragma != null)
                if (Pragma.RequestedToBeIncludedInOutput == false &&
                    Pragma.RequestedToBeIncludedInInput == false &&
                    string.IsNullOrWhiteSpace(Pragma.Value))
                    Pragma = null;
            if (Trailer != null)
                if (Trailer.RequestedToBeIncludedInOutput == false &&
                    Trailer.RequestedToBeIncludedInInput == false &&
                    string.IsNullOrWhiteSpace(Trailer.Value))
                    Trailer = null;
            if (TransferEncoding != null)
                if (TransferEncoding.RequestedToBeIncludedInOutput == false &&
                    TransferEncoding.RequestedToBeIncludedInInput == false &&
                    string.IsNullOrWhiteSpace(TransferEncoding.Value))
                    TransferEncoding = null;
            if (Upgrade != null)
                if (Upgrade.RequestedToBeIncludedInOutput == false &&
                    Upgrade.RequestedToBeIncludedInInput == false &&
                    string.IsNullOrWhiteSpace(Upgrade.Value))
                    Upgrade = null;
            if (Via != null)
                if (Via.RequestedToBeIncludedInOutput == false &&
                    Via.RequestedToBeIncludedInInput == false &&
                    string.IsNullOrWhiteSpace(Via.Value))
                    Via = null;
            if (Warning != null)
                if (Warning.RequestedToBeIncludedInOutput == false &&
                    Warning.RequestedToBeIncludedInInput == false &&
                    string.IsNullOrWhiteSpace(Warning.Value))
                    Warning = null;
        }

        /// <summary>
        /// Clears the flag so the property getters return to creating missing headers on demand.
        /// </summary>
        [OnSerialized]
        internal void OnSerialized(StreamingContext context)
        {
            isSerializing = false;
        }

        /// <summary>
        /// Only the Name of the argument is used, so any instance with a matching name finds the
        /// slot. Reading Name means the argument must not be null. Unknown names return null.
        /// </summary>
        public GeneralHeader this[GeneralHeader header]
        {
            get
            {
                switch (header.Name)
                {
                    case "Cache-Control":
                        // Reading through the property creates a default Cache-Control here if the
                        // slot was empty.
                        return CacheControl;
                    case "Connection":
                        return Connection;
                    case "Date":
                        return Date;
                    case "Pragma":
                        return Pragma;
                    case "Trailer":
                        return Trailer;
                    case "Transfer-Encoding":
                        return TransferEncoding;
                    case "Upgrade":
                        return Upgrade;
                    case "Via":
                        return Via;
                    case "Warning":
                        return Warning;
                    default:
                        return null;
                }
            }
            // Stores a clone rather than the given object, so later edits to the caller's header
            // do not reach the container. The cast expects the concrete type to match the name: a
            // header of another type whose Name is set to "Date" would throw InvalidCastException.
            // Names not listed are ignored without error.
            set
            {
                switch (value.Name)
                {
                    case "Cache-Control":
                        CacheControl = (CacheControl)value.Clone();
                        break;
                    case "Connection":
                        Connection = (Connection)value.Clone();
                        break;
                    case "Date":
                        Date = (Date)value.Clone();
                        break;
                    case "Pragma":
                        Pragma = (Pragma)value.Clone();
                        break;
                    case "Trailer":
                        Trailer = (Trailer)value.Clone();
                        break;
                    case "Transfer-Encoding":
                        TransferEncoding = (TransferEncoding)value.Clone();
                        break;
                    case "Upgrade":
                        Upgrade = (Upgrade)value.Clone();
                        break;
                    case "Via":
                        Via = (Via)value.Clone();
                        break;
                    case "Warning":
                        Warning = (Warning)value.Clone();
                        break;
                }
            }
        }

        /// <summary>
        /// Each slot is read through its getter, so missing slots are first created on this
        /// instance and the copy always has all nine filled. Every copied header gets a new
        /// computed-parameter identifier from its own Clone.
        /// </summary>
        public GeneralHeaders Clone()
        {
            return new GeneralHeaders
            {
                CacheControl = (CacheControl)CacheControl.Clone(),
                Connection = (Connection)Connection.Clone(),
                Date = (Date)Date.Clone(),
                Pragma = (Pragma)Pragma.Clone(),
                Trailer = (Trailer)Trailer.Clone(),
                TransferEncoding = (TransferEncoding)TransferEncoding.Clone(),
                Upgrade = (Upgrade)Upgrade.Clone(),
                Via = (Via)Via.Clone(),
                Warning = (Warning)Warning.Clone()
            };
        }


        /// <summary>
        /// Backing field for the lazy property below; it stays null until first read or assignment.
        /// </summary>
        private CacheControl _CacheControl;
        [DataMember]
        public CacheControl CacheControl
        {
            // While isSerializing is true, an empty slot stays null so that nothing new is created
            // and written. The other eight properties follow the same pattern.
            get
            {
                if (_CacheControl == null && isSerializing == false)
                    _CacheControl = new CacheControl();
                return _CacheControl;
            }
            // Assigning null is allowed; the next read outside serialization replaces it with a
            // new default.
            set => _CacheControl = value;
        }

        private Connection _Connection;
        [DataMember]
        public Connection Connection
        {
            get
            {
                if (_Connection == null && isSerializing == false)
                    _Connection = new Connection();
                return _Connection;
            }
            set => _Connection = value;
        }

        private Date _Date;
        [DataMember]
        public Date Date
        {
            get
            {
                if (_Date == null && isSerializing == false)
                    _Date = new Date();
                return _Date;
            }
            set => _Date = value;
        }

        private Pragma _Pragma;
        [DataMember]
        public Pragma Pragma
        {
            get
            {
                if (_Pragma == null && isSerializing == false)
                    _Pragma = new Pragma();
                return _Pragma;
            }
            set => _Pragma = value;
        }

        private Trailer _Trailer;
        [DataMember]
        public Trailer Trailer
        {
            get
            {
                if (_Trailer == null && isSerializing == false)
                    _Trailer = new Trailer();
                return _Trailer;
            }
            set => _Trailer = value;
        }

        private TransferEncoding _TransferEncoding;
        [DataMember]
        public TransferEncoding TransferEncoding
        {
            get
            {
                if (_TransferEncoding == null && isSerializing == false)
                    _TransferEncoding = new TransferEncoding();
                return _TransferEncoding;
            }
            set => _TransferEncoding = value;
        }

        private Upgrade _Upgrade;
        [DataMember]
        public Upgrade Upgrade
        {
            get
            {
                if (_Upgrade == null && isSerializing == false)
                    _Upgrade = new Upgrade();
                return _Upgrade;
            }
            set => _Upgrade = value;
        }

        private Via _Via;
        [DataMember]
        public Via Via
        {
            get
            {
                if (_Via == null && isSerializing == false)
                    _Via = new Via();
                return _Via;
            }
            set => _Via = value;
        }

        private Warning _Warning;
        [DataMember]
        public Warning Warning
        {
            get
            {
                if (_Warning == null && isSerializing == false)
                    _Warning = new Warning();
                return _Warning;
            }
            set => _Warning = value;
        }

        /// <summary>
        /// Yields all nine headers in declaration order, creating any missing ones. Outside
        /// serialization it never yields null.
        /// </summary>
        public IEnumerable<GeneralHeader> AllHeaders
        {
            get
            {
                yield return CacheControl;
                yield return Connection;
                yield return Date;
                yield return Pragma;
                yield return Trailer;
                yield return TransferEncoding;
                yield return Upgrade;
                yield return Via;
                yield return Warning;
            }
        }

        /// <summary>
        /// Filters the slots by each header's own RequestedToBeIncludedInOutput, in the same fixed
        /// order as AllHeaders.
        /// </summary>
        public IEnumerable<GeneralHeader> RequestedToBeIncludedInOutput
        {
            get
            {
                if (CacheControl.RequestedToBeIncludedInOutput)
                    yield return CacheControl;
                if (Connection.RequestedToBeIncludedInOutput)
                    yield return Connection;
                if (Date.RequestedToBeIncludedInOutput)
                    yield return Date;
                if (Pragma.RequestedToBeIncludedInOutput)
                    yield return Pragma;
                if (Trailer.RequestedToBeIncludedInOutput)
                    yield return Trailer;
                if (TransferEncoding.RequestedToBeIncludedInOutput)
                    yield return TransferEncoding;
                if (Upgrade.RequestedToBeIncludedInOutput)
                    yield return Upgrade;
                if (Via.RequestedToBeIncludedInOutput)
                    yield return Via;
                if (Warning.RequestedToBeIncludedInOutput)
                    yield return Warning;
            }
        }

        /// <summary>
        /// For general headers this uses the rule above: a non-empty Value or AllowOverride
        /// qualifies a header.
        /// </summary>
        public IEnumerable<GeneralHeader> RequestedToBeIncludedInInput
        {
            get
            {
                if (CacheControl.RequestedToBeIncludedInInput)
                    yield return CacheControl;
                if (Connection.RequestedToBeIncludedInInput)
                    yield return Connection;
                if (Date.RequestedToBeIncludedInInput)
                    yield return Date;
                if (Pragma.RequestedToBeIncludedInInput)
                    yield return Pragma;
                if (Trailer.RequestedToBeIncludedInInput)
                    yield return Trailer;
                if (TransferEncoding.RequestedToBeIncludedInInput)
                    yield return TransferEncoding;
                if (Upgrade.RequestedToBeIncludedInInput)
                    yield return Upgrade;
                if (Via.RequestedToBeIncludedInInput)
                    yield return Via;
                if (Warning.RequestedToBeIncludedInInput)
                    yield return Warning;
            }
        }

        /// <summary>
        /// Blank or whitespace-only values are excluded, so a Value of " " appears in the input
        /// view but not here.
        /// </summary>
        public IEnumerable<GeneralHeader> HasValue
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(CacheControl.Value))
                    yield return CacheControl;
                if (!string.IsNullOrWhiteSpace(Connection.Value))
                    yield return Connection;
                if (!string.IsNullOrWhiteSpace(Date.Value))
                    yield return Date;
                if (!string.IsNullOrWhiteSpace(Pragma.Value))
                    yield return Pragma;
                if (!string.IsNullOrWhiteSpace(Trailer.Value))
                    yield return Trailer;
                if (!string.IsNullOrWhiteSpace(TransferEncoding.Value))
                    yield return TransferEncoding;
                if (!string.IsNullOrWhiteSpace(Upgrade.Value))
                    yield return Upgrade;
                if (!string.IsNullOrWhiteSpace(Via.Value))
                    yield return Via;
                if (!string.IsNullOrWhiteSpace(Warning.Value))
                    yield return Warning;
            }
        }

        /// <summary>
        /// Selects headers whose HeaderParameterType is Computed. Like the other views, it
        /// materializes empty slots as it reads them.
        /// </summary>
        public IEnumerable<GeneralHeader> IsComputed
        {
            get
            {
                if (CacheControl.HeaderParameterType == HeaderParameterType.Computed)
                    yield return CacheControl;
                if (Connection.HeaderParameterType == HeaderParameterType.Computed)
                    yield return Connection;
                if (Date.HeaderParameterType == HeaderParameterType.Computed)
                    yield return Date;
                if (Pragma.HeaderParameterType == HeaderParameterType.Computed)
                    yield return Pragma;
                if (Trailer.HeaderParameterType == HeaderParameterType.Computed)
                    yield return Trailer;
                if (TransferEncoding.HeaderParameterType == HeaderParameterType.Computed)
                    yield return TransferEncoding;
                if (Upgrade.HeaderParameterType == HeaderParameterType.Computed)
                    yield return Upgrade;
                if (Via.HeaderParameterType == HeaderParameterType.Computed)
                    yield return Via;
                if (Warning.HeaderParameterType == HeaderParameterType.Computed)
                    yield return Warning;
            }
        }

        #region Implementation of IEquatable<GeneralHeaders>

        /// <summary>
        /// Returns false for null and true for the same instance, then compares the slots in pairs
        /// with object.Equals. That call treats two nulls as equal and otherwise defers to the
        /// header's own Equals. Because the getters fill empty slots, an unset slot compares as a
        /// fresh default.
        /// </summary>
        public bool Equals(GeneralHeaders other)
        {
            if (ReferenceEquals(other, null))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return
                Equals(CacheControl, other.CacheControl) &&
                Equals(Connection, other.Connection) &&
                Equals(Date, other.Date) &&
                Equals(Pragma, other.Pragma) &&
                Equals(Trailer, other.Trailer) &&
                Equals(TransferEncoding, other.TransferEncoding) &&
                Equals(Upgrade, other.Upgrade) &&
                Equals(Via, other.Via) &&
                Equals(Warning, other.Warning);
        }
        /// <summary>
        /// Requires the exact runtime type, so an instance of a derived class never equals a plain
        /// GeneralHeaders.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((GeneralHeaders)obj);
        }
        /// <summary>
        /// A constant hash stays consistent with Equals no matter how the mutable slots change.
        /// </summary>
        public override int GetHashCode()
        {
            return -1;
        }
        /// <summary>
        /// The static object.Equals returns true when both sides are null, false when only one is,
        /// and otherwise calls the Equals(object) override.
        /// </summary>
        public static bool operator ==(GeneralHeaders left, GeneralHeaders right)
        {
            return Equals(left, right);
        }
        public static bool operator !=(GeneralHeaders left, GeneralHeaders right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
