/*
 * Holds one typed header object for each of 19 request headers and lets callers reach them by
 * property, by a name-keyed indexer, or through filtered sequences. Every property getter creates
 * a default header the first time it is read, so normal callers never see null. The exception is
 * data-contract serialization: OnSerializing raises isSerializing so the getters stop creating
 * objects, drops headers that carry nothing worth keeping, and OnSerialized lowers the flag again.
 * The header subclasses at the end fix each header's Name, which the indexer matches on. Their
 * Clone methods let RequestHeaders.Clone and the indexer setter store copies rather than the
 * caller's own objects.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Headers
{
    /// <summary>
    /// Generated for the http://elberix.se/connector/rest/1.1
    /// namespace and is intentionally similar to the available headers <see cref="System.Net.HttpRequestHeader" />.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class RequestHeaders : IHeaderContainer<RequestHeader>, System.IEquatable<RequestHeaders>
    {
        #region Fields
        /// <summary>
        /// Read by every property getter. While true, the getters return their backing field as it
        /// is, even when null, instead of creating a default header. It is set only between the
        /// OnSerializing and OnSerialized callbacks. If serialization throws before OnSerialized
        /// runs, the flag stays true and the getters keep returning null.
        /// </summary>
        private bool isSerializing = false;

        /// <summary>
        /// Backing fields for the 19 header properties, one per header type. Any of them may be
        /// null until its property is first read or after OnSerializing clears it.
        /// </summary>
        private Accept _Accept;
        private AcceptCharset _AcceptCharset;
        private AcceptEncoding _AcceptEncoding;
        private AcceptLanguage _AcceptLanguage;
        private Authorization _Authorization;
        private Expect _Expect;
        private From _From;
        private Host _Host;
        private IfMatch _IfMatch;
        private IfModifiedSince _IfModifiedSince;
        private IfNoneMatch _IfNoneMatch;
        private IfRange _IfRange;
        private IfUnmodifiedSince _IfUnmodifiedSince;
        private MaxForwards _MaxForwards;
        private ProxyAuthorization _ProxyAuthorization;
        private Range _Range;
        private Referer _Referer;
        private TE _TE;
        private UserAgent _UserAgent;
        #endregion

        #region Serialization
        /// <summary>
        /// Called by the data-contract serializer before this object is written. It prunes headers
        /// in place, so it changes the live instance and not only the serialized form.
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // This has to come first. With the flag up, the null checks below see the real backing
            // fields. Without it, each getter would create a fresh header just to be tested and
            // then nulled again.
            this.isSerializing = true;

            // The first test is a double-negated "is null". The header is cleared when it is
            // missing, or when it is not marked for input and its Value is null, empty or
            // whitespace only. For example, Value "  " with the input flag off is cleared, while
            // Value "" with the input flag on is kept.
            if (!(this.Accept != null) || (!this.Accept.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.Accept.Value)))
            {
                // This goes through the property setter, so the backing field becomes null. After
                // serialization the getter hands back a new default Accept, and any other settings
                // the old one had are not kept.
                this.Accept = null;
            }

            if (!(this.AcceptCharset != null) || (!this.AcceptCharset.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.AcceptCharset.Value)))
            {
                this.AcceptCharset = null;
            }

            if (!(this.AcceptEncoding != null) || (!this.AcceptEncoding.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.AcceptEncoding.Value)))
            {
                this.AcceptEncoding = null;
            }

            if (!(this.AcceptLanguage != null) || (!this.AcceptLanguage.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.AcceptLanguage.Value)))
            {
                this.AcceptLanguage = null;
            }

            if (!(this.Authorization != null) || (!this.Authorization.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.Authorization.Value)))
            {
                this.Authorization = null;
            }

            // The same pruning rule is repeated for every header in field order. A header added to
            // the class needs its own block here, as well as entries in the indexer, Clone, Equals
            // and each sequence property below.
            if (!(this.Expect != null) || (!this.Expect.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.Expect.Value)))
            {
                this.Expect = null;
            }

            if (!(this.From != null) || (!this.From.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.From.Value)))
            {
                this.From = null;
            }

            if (!(this.Host != null) || (!this.Host.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.Host.Value)))
            {
                this.Host = null;
            }

            if (!(this.IfMatch != null) || (!this.IfMatch.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.IfMatch.Value)))
            {
                this.IfMatch = null;
            }

            if (!(this.IfModifiedSince != null) || (!this.IfModifiedSince.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.IfModifiedSince.Value)))
            {
                this.IfModifiedSince = null;
            }

            if (!(this.IfNoneMatch != null) || (!this.IfNoneMatch.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.IfNoneMatch.Value)))
            {
                this.IfNoneMatch = null;
            }

            if (!(this.IfRange != null) || (!this.IfRange.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.IfRange.Value)))
            {
                this.IfRange = null;
            }

            if (!(this.IfUnmodifiedSince != null) || (!this.IfUnmodifiedSince.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.IfUnmodifiedSince.Value)))
            {
                this.IfUnmodifiedSince = null;
            }

            if (!(this.MaxForwards != null) || (!this.MaxForwards.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.MaxForwards.Value)))
            {
                this.MaxForwards = null;
            }

            if (!(this.ProxyAuthorization != null) || (!this.ProxyAuthorization.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.ProxyAuthorization.Value)))
            {
                this.ProxyAuthorization = null;
            }

            if (!(this.Range != null) || (!this.Range.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.Range.Value)))
            {
                this.Range = null;
            }

            if (!(this.Referer != null) || (!this.Referer.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.Referer.Value)))
            {
                this.Referer = null;
            }

            if (!(this.TE != null) || (!this.TE.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.TE.Value)))
            {
                this.TE = null;
            }

            // Last of the 19 pruning checks. Headers that survive keep their object and are
            // written by the serializer as data members.
            if (!(this.UserAgent != null) || (!this.UserAgent.RequestedToBeIncludedInInput && string.IsNullOrWhiteSpace(this.UserAgent.Value)))
            {
                this.UserAgent = null;
            }
        }

        /// <summary>
        /// Paired with OnSerializing. The data-contract serializer invokes the callback whatever
        /// its accessibility, so it can stay internal.
        /// </summary>
        [OnSerialized]
        internal void OnSerialized(StreamingContext context)
        {
            // Lowering the flag brings back lazy creation, so headers pruned in OnSerializing
            // reappear as default instances on their next read.
            this.isSerializing = false;
        }
        #endregion

        /// <summary>
        /// The key is a header object, but only its Name is used. Any RequestHeader whose Name
        /// matches one of the cases selects that slot, whatever its runtime type.
        /// </summary>
        public RequestHeader this[RequestHeader header]
        {
            get
            {
                // The comparison is ordinal and case sensitive, so "accept" matches nothing. A
                // null header argument throws when its Name is read.
                switch (header.Name)
                {
                    // These strings must equal the Name each header constructor assigns, as
                    // Accept's constructor sets "Accept", or the indexer cannot find that header.
                    case "Accept":
                        return this.Accept;
                    case "Accept-Charset":
                        return this.AcceptCharset;
                    case "Accept-Encoding":
                        return this.AcceptEncoding;
                    case "Accept-Language":
                        return this.AcceptLanguage;
                    case "Authorization":
                        return this.Authorization;
                    case "Expect":
                        return this.Expect;
                    case "From":
                        return this.From;
                    case "Host":
                        return this.Host;
                    case "If-Match":
                        return this.IfMatch;
                    case "If-Modified-Since":
                        return this.IfModifiedSince;
                    case "If-None-Match":
                        return this.IfNoneMatch;
                    case "If-Range":
                        return this.IfRange;
                    case "If-Unmodified-Since":
                        return this.IfUnmodifiedSince;
                    case "Max-Forwards":
                        return this.MaxForwards;
                    case "Proxy-Authorization":
                        return this.ProxyAuthorization;
                    case "Range":
                        return this.Range;
                    case "Referer":
                        return this.Referer;
                    case "TE":
                        return this.TE;
                    case "User-Agent":
                        return this.UserAgent;
                    // An unknown name returns null, which is the only way this getter yields null
                    // outside serialization. Every named case goes through a lazily creating
                    // property.
                    default:
                        return null;
                }
            }
            // Stores a clone of the value, not the value itself, so later changes to the caller's
            // object do not reach this container.
            set
            {
                // The slot is chosen by value.Name, and any key passed in the brackets is ignored.
                // A name with no case falls through without storing anything, and a null value
                // throws on the Name read.
                switch (value.Name)
                {
                    case "Accept":
                        // The cast needs value.Clone() to return the subclass matching the name.
                        // For example, a header named "Accept" whose Clone returns another type
                        // throws InvalidCastException here.
                        this.Accept = (Accept)value.Clone();
                        break;
                    case "Accept-Charset":
                        this.AcceptCharset = (AcceptCharset)value.Clone();
                        break;
                    case "Accept-Encoding":
                        this.AcceptEncoding = (AcceptEncoding)value.Clone();
                        break;
                    case "Accept-Language":
                        this.AcceptLanguage = (AcceptLanguage)value.Clone();
                        break;
                    case "Authorization":
                        this.Authorization = (Authorization)value.Clone();
                        break;
                    case "Expect":
                        this.Expect = (Expect)value.Clone();
                        break;
                    case "From":
                        this.From = (From)value.Clone();
                        break;
                    case "Host":
                        this.Host = (Host)value.Clone();
                        break;
                    case "If-Match":
                        this.IfMatch = (IfMatch)value.Clone();
                        break;
                    case "If-Modified-Since":
                        this.IfModifiedSince = (IfModifiedSince)value.Clone();
                        break;
                    case "If-None-Match":
                        this.IfNoneMatch = (IfNoneMatch)value.Clone();
                        break;
                    case "If-Range":
                        this.IfRange = (IfRange)value.Clone();
                        break;
                    case "If-Unmodified-Since":
                        this.IfUnmodifiedSince = (IfUnmodifiedSince)value.Clone();
                        break;
                    case "Max-Forwards":
                        this.MaxForwards = (MaxForwards)value.Clone();
                        break;
                    case "Proxy-Authorization":
                        this.ProxyAuthorization = (ProxyAuthorization)value.Clone();
                        break;
                    case "Range":
                        this.Range = (Range)value.Clone();
                        break;
                    case "Referer":
                        this.Referer = (Referer)value.Clone();
                        break;
                    case "TE":
                        this.TE = (TE)value.Clone();
                        break;
                    case "User-Agent":
                        this.UserAgent = (UserAgent)value.Clone();
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a new container whose 19 headers are each cloned from this one, so the two share
        /// no header objects.
        /// </summary>
        public RequestHeaders Clone()
        {
            // A new instance starts with every backing field null. The assignments below fill all
            // 19 slots.
            RequestHeaders Result = new RequestHeaders();

            // Reading this.Accept creates a default header on the source when none exists yet, so
            // the clone never calls Clone on null. Called during serialization, a pruned slot
            // would be null here and throw.
            Result.Accept = (Accept)this.Accept.Clone();
            Result.AcceptCharset = (AcceptCharset)this.AcceptCharset.Clone();
            Result.AcceptEncoding = (AcceptEncoding)this.AcceptEncoding.Clone();
            Result.AcceptLanguage = (AcceptLanguage)this.AcceptLanguage.Clone();
            Result.Authorization = (Authorization)this.Authorization.Clone();
            Result.Expect = (Expect)this.Expect.Clone();
            Result.From = (From)this.From.Clone();
            Result.Host = (Host)this.Host.Clone();
            Result.IfMatch = (IfMatch)this.IfMatch.Clone();
            Result.IfModifiedSince = (IfModifiedSince)this.IfModifiedSince.Clone();
            Result.IfNoneMatch = (IfNoneMatch)this.IfNoneMatch.Clone();
            Result.IfRange = (IfRange)this.IfRange.Clone();
            Result.IfUnmodifiedSince = (IfUnmodifiedSince)this.IfUnmodifiedSince.Clone();
            Result.MaxForwards = (MaxForwards)this.MaxForwards.Clone();
            Result.ProxyAuthorization = (ProxyAuthorization)this.ProxyAuthorization.Clone();
            Result.Range = (Range)this.Range.Clone();
            Result.Referer = (Referer)this.Referer.Clone();
            Result.TE = (TE)this.TE.Clone();
            Result.UserAgent = (UserAgent)this.UserAgent.Clone();

            // The result holds a cloned object in every slot, including headers the source had
            // only created lazily during this call.
            return Result;

        }

        /// <summary>
        /// Every header property repeats this pattern: create on first read unless serializing, and
        /// store whatever the setter receives. Each one is a data member, so a deserialized
        /// instance gets back the headers that were written.
        /// </summary>
        [DataMember]
        public Accept Accept
        {
            get
            {
                // Both conditions are needed. Outside serialization a missing header is created
                // and cached, so later reads return the same object. During serialization null is
                // passed through.
                if (this._Accept == null && !this.isSerializing)
                {
                    this._Accept = new Accept();
                }

                return this._Accept;
            }
            set
            {
                // Null is accepted. It only resets the slot, because the next read outside
                // serialization creates a new default Accept.
                this._Accept = value;
            }
        }

        [DataMember]
        public AcceptCharset AcceptCharset
        {
            get
            {
                if (this._AcceptCharset == null && !this.isSerializing)
                {
                    this._AcceptCharset = new AcceptCharset();
                }

                return this._AcceptCharset;
            }
            set
            {
                this._AcceptCharset = value;
            }
        }

        [DataMember]
        public AcceptEncoding AcceptEncoding
        {
            get
            {
                if (this._AcceptEncoding == null && !this.isSerializing)
                {
                    this._AcceptEncoding = new AcceptEncoding();
                }

                return this._AcceptEncoding;
            }
            set
            {
                this._AcceptEncoding = value;
            }
        }

        [DataMember]
        public AcceptLanguage AcceptLanguage
        {
            get
            {
                if (this._AcceptLanguage == null && !this.isSerializing)
                {
                    this._AcceptLanguage = new AcceptLanguage();
                }

                return this._AcceptLanguage;
            }
            set
            {
                this._AcceptLanguage = value;
            }
        }

        [DataMember]
        public Authorization Authorization
        {
            get
            {
                if (this._Authorization == null && !this.isSerializing)
                {
                    this._Authorization = new Authorization();
                }

                return this._Authorization;
            }
            set
            {
                this._Authorization = value;
            }
        }

        [DataMember]
        public Expect Expect
        {
            get
            {
                if (this._Expect == null && !this.isSerializing)
                {
                    this._Expect = new Expect();
                }

                return this._Expect;
            }
            set
            {
                this._Expect = value;
            }
        }

        [DataMember]
        public From From
        {
            get
            {
                if (this._From == null && !this.isSerializing)
                {
                    this._From = new From();
                }

                return this._From;
            }
            set
            {
                this._From = value;
            }
        }

        /// <summary>
        /// The same lazy pattern as Accept. The Host object returned here is cached, so changes
        /// made through it persist in this container.
        /// </summary>
        [DataMember]
        public Host Host
        {
            get
            {
                if (this._Host == null && !this.isSerializing)
                {
                    this._Host = new Host();
                }

                return this._Host;
            }
            set
            {
                this._Host = value;
            }
        }

        [DataMember]
        public IfMatch IfMatch
        {
            get
            {
                if (this._IfMatch == null && !this.isSerializing)
                {
                    this._IfMatch = new IfMatch();
                }

                return this._IfMatch;
            }
            set
            {
                this._IfMatch = value;
            }
        }

        [DataMember]
        public IfModifiedSince IfModifiedSince
        {
            get
            {
                if (this._IfModifiedSince == null && !this.isSerializing)
                {
                    this._IfModifiedSince = new IfModifiedSince();
                }

                return this._IfModifiedSince;
            }
            set
            {
                this._IfModifiedSince = value;
            }
        }

        [DataMember]
        public IfNoneMatch IfNoneMatch
        {
            get
            {
                if (this._IfNoneMatch == null && !this.isSerializing)
                {
                    this._IfNoneMatch = new IfNoneMatch();
                }

                return this._IfNoneMatch;
            }
            set
            {
                this._IfNoneMatch = value;
            }
        }

        [DataMember]
        public IfRange IfRange
        {
            get
            {
                if (this._IfRange == null && !this.isSerializing)
                {
                    this._IfRange = new IfRange();
                }

                return this._IfRange;
            }
            set
            {
                this._IfRange = value;
            }
        }

        [DataMember]
        public IfUnmodifiedSince IfUnmodifiedSince
        {
            get
            {
                if (this._IfUnmodifiedSince == null && !this.isSerializing)
                {
                    this._IfUnmodifiedSince = new IfUnmodifiedSince();
                }

                return this._IfUnmodifiedSince;
            }
            set
            {
                this._IfUnmodifiedSince = value;
            }
        }

        [DataMember]
        public MaxForwards MaxForwards
        {
            get
            {
                if (this._MaxForwards == null && !this.isSerializing)
                {
                    this._MaxForwards = new MaxForwards();
                }

                return this._MaxForwards;
            }
            set
            {
                this._MaxForwards = value;
            }
        }

        [DataMember]
        public ProxyAuthorization ProxyAuthorization
        {
            get
            {
                if (this._ProxyAuthorization == null && !this.isSerializing)
                {
                    this._ProxyAuthorization = new ProxyAuthorization();
                }

                return this._ProxyAuthorization;
            }
            set
            {
                this._ProxyAuthorization = value;
            }
        }

        [DataMember]
        public Range Range
        {
            get
            {
                if (this._Range == null && !this.isSerializing)
                {
                    this._Range = new Range();
                }

                return this._Range;
            }
            set
            {
                this._Range = value;
            }
        }

        [DataMember]
        public Referer Referer
        {
            get
            {
                if (this._Referer == null && !this.isSerializing)
                {
                    this._Referer = new Referer();
                }

                return this._Referer;
            }
            set
            {
                this._Referer = value;
            }
        }

        [DataMember]
        public TE TE
        {
            get
            {
                if (this._TE == null && !this.isSerializing)
                {
                    this._TE = new TE();
                }

                return this._TE;
            }
            set
            {
                this._TE = value;
            }
        }

        /// <summary>
        /// Last of the 19 lazily created properties. Its field order matches the order used by the
        /// pruning, cloning, comparing and sequence members.
        /// </summary>
        [DataMember]
        public UserAgent UserAgent
        {
            get
            {
                if (this._UserAgent == null && !this.isSerializing)
                {
                    this._UserAgent = new UserAgent();
                }

                return this._UserAgent;
            }
            set
            {
                this._UserAgent = value;
            }
        }

        /// <summary>
        /// An iterator that yields all 19 headers in field order. It is evaluated lazily on each
        /// enumeration, and each step goes through the getter, so enumerating creates any missing
        /// headers.
        /// </summary>
        public IEnumerable<RequestHeader> AllHeaders
        {
            get
            {
                // Headers are yielded one by one, so a caller that stops early, for example with
                // First(), never touches or creates the later headers.
                yield return this.Accept;
                yield return this.AcceptCharset;
                yield return this.AcceptEncoding;
                yield return this.AcceptLanguage;
                yield return this.Authorization;
                yield return this.Expect;
                yield return this.From;
                yield return this.Host;
                yield return this.IfMatch;
                yield return this.IfModifiedSince;
                yield return this.IfNoneMatch;
                yield return this.IfRange;
                yield return this.IfUnmodifiedSince;
                yield return this.MaxForwards;
                yield return this.ProxyAuthorization;
                yield return this.Range;
                yield return this.Referer;
                yield return this.TE;
                yield return this.UserAgent;
            }
        }

        /// <summary>
        /// Yields, in field order, only the headers whose RequestedToBeIncludedInOutput flag is
        /// true. The sequence is recomputed on every enumeration, so flag changes made between
        /// enumerations are reflected.
        /// </summary>
        public IEnumerable<RequestHeader> RequestedToBeIncludedInOutput
        {
            get
            {
                // The getter creates a missing header before its flag is read. Enumerated during
                // serialization, a pruned slot is null and this read throws
                // NullReferenceException.
                if (this.Accept.RequestedToBeIncludedInOutput)
                {
                    yield return this.Accept;
                }

                if (this.AcceptCharset.RequestedToBeIncludedInOutput)
                {
                    yield return this.AcceptCharset;
                }

                if (this.AcceptEncoding.RequestedToBeIncludedInOutput)
                {
                    yield return this.AcceptEncoding;
                }

                if (this.AcceptLanguage.RequestedToBeIncludedInOutput)
                {
                    yield return this.AcceptLanguage;
                }

                if (this.Authorization.RequestedToBeIncludedInOutput)
                {
                    yield return this.Authorization;
                }

                if (this.Expect.RequestedToBeIncludedInOutput)
                {
                    yield return this.Expect;
                }

                if (this.From.RequestedToBeIncludedInOutput)
                {
                    yield return this.From;
                }

                if (this.Host.RequestedToBeIncludedInOutput)
                {
                    yield return this.Host;
                }

                if (this.IfMatch.RequestedToBeIncludedInOutput)
                {
                    yield return this.IfMatch;
                }

                if (this.IfModifiedSince.RequestedToBeIncludedInOutput)
                {
                    yield return this.IfModifiedSince;
                }

                if (this.IfNoneMatch.RequestedToBeIncludedInOutput)
                {
                    yield return this.IfNoneMatch;
                }

                if (this.IfRange.RequestedToBeIncludedInOutput)
                {
                    yield return this.IfRange;
                }

                if (this.IfUnmodifiedSince.RequestedToBeIncludedInOutput)
                {
                    yield return this.IfUnmodifiedSince;
                }

                if (this.MaxForwards.RequestedToBeIncludedInOutput)
                {
                    yield return this.MaxForwards;
                }

                if (this.ProxyAuthorization.RequestedToBeIncludedInOutput)
                {
                    yield return this.ProxyAuthorization;
                }

                if (this.Range.RequestedToBeIncludedInOutput)
                {
                    yield return this.Range;
                }

                if (this.Referer.RequestedToBeIncludedInOutput)
                {
                    yield return this.Referer;
                }

                if (this.TE.RequestedToBeIncludedInOutput)
                {
                    yield return this.TE;
                }

                if (this.UserAgent.RequestedToBeIncludedInOutput)
                {
                    yield return this.UserAgent;
                }
            }
        }

        /// <summary>
        /// Yields the headers whose RequestedToBeIncludedInInput flag is true, in field order. That
        /// same flag is what spares an empty header from pruning in OnSerializing.
        /// </summary>
        public IEnumerable<RequestHeader> RequestedToBeIncludedInInput
        {
            get
            {
                // The test is the input flag alone, so a header marked for input is yielded even
                // when its Value is empty.
                if (this.Accept.RequestedToBeIncludedInInput)
                {
                    yield return this.Accept;
                }

                if (this.AcceptCharset.RequestedToBeIncludedInInput)
                {
                    yield return this.AcceptCharset;
                }

                if (this.AcceptEncoding.RequestedToBeIncludedInInput)
                {
                    yield return this.AcceptEncoding;
                }

                if (this.AcceptLanguage.RequestedToBeIncludedInInput)
                {
                    yield return this.AcceptLanguage;
                }

                if (this.Authorization.RequestedToBeIncludedInInput)
                {
                    yield return this.Authorization;
                }

                if (this.Expect.RequestedToBeIncludedInInput)
                {
                    yield return this.Expect;
                }

                if (this.From.RequestedToBeIncludedInInput)
                {
                    yield return this.From;
                }

                if (this.Host.RequestedToBeIncludedInInput)
                {
                    yield return this.Host;
                }

                if (this.IfMatch.RequestedToBeIncludedInInput)
                {
                    yield return this.IfMatch;
                }

                if (this.IfModifiedSince.RequestedToBeIncludedInInput)
                {
                    yield return this.IfModifiedSince;
                }

                if (this.IfNoneMatch.RequestedToBeIncludedInInput)
                {
                    yield return this.IfNoneMatch;
                }

                if (this.IfRange.RequestedToBeIncludedInInput)
                {
                    yield return this.IfRange;
                }

                if (this.IfUnmodifiedSince.RequestedToBeIncludedInInput)
                {
                    yield return this.IfUnmodifiedSince;
                }

                if (this.MaxForwards.RequestedToBeIncludedInInput)
                {
                    yield return this.MaxForwards;
                }

                if (this.ProxyAuthorization.RequestedToBeIncludedInInput)
                {
                    yield return this.ProxyAuthorization;
                }

                if (this.Range.RequestedToBeIncludedInInput)
                {
                    yield return this.Range;
                }

                if (this.Referer.RequestedToBeIncludedInInput)
                {
                    yield return this.Referer;
                }

                if (this.TE.RequestedToBeIncludedInInput)
                {
                    yield return this.TE;
                }

                if (this.UserAgent.RequestedToBeIncludedInInput)
                {
                    yield return this.UserAgent;
                }
            }
        }

        /// <summary>
        /// Yields the headers whose Value contains at least one non-whitespace character. The test
        /// is the same one OnSerializing uses to call a value empty.
        /// </summary>
        public IEnumerable<RequestHeader> HasValue
        {
            get
            {
                // For example, Value "text/html" is yielded, while null, "" and "\t " are skipped.
                // A freshly created default header is skipped as long as its Value starts out
                // blank.
                if (!string.IsNullOrWhiteSpace(this.Accept.Value))
                {
                    yield return this.Accept;
                }

                if (!string.IsNullOrWhiteSpace(this.AcceptCharset.Value))
                {
                    yield return this.AcceptCharset;
                }

                if (!string.IsNullOrWhiteSpace(this.AcceptEncoding.Value))
                {
                    yield return this.AcceptEncoding;
                }

                if (!string.IsNullOrWhiteSpace(this.AcceptLanguage.Value))
                {
                    yield return this.AcceptLanguage;
                }

                if (!string.IsNullOrWhiteSpace(this.Authorization.Value))
                {
                    yield return this.Authorization;
                }

                if (!string.IsNullOrWhiteSpace(this.Expect.Value))
                {
                    yield return this.Expect;
                }

                if (!string.IsNullOrWhiteSpace(this.From.Value))
                {
                    yield return this.From;
                }

                if (!string.IsNullOrWhiteSpace(this.Host.Value))
                {
                    yield return this.Host;
                }

                if (!string.IsNullOrWhiteSpace(this.IfMatch.Value))
                {
                    yield return this.IfMatch;
                }

                if (!string.IsNullOrWhiteSpace(this.IfModifiedSince.Value))
                {
                    yield return this.IfModifiedSince;
                }

                if (!string.IsNullOrWhiteSpace(this.IfNoneMatch.Value))
                {
                    yield return this.IfNoneMatch;
                }

                if (!string.IsNullOrWhiteSpace(this.IfRange.Value))
                {
                    yield return this.IfRange;
                }

                if (!string.IsNullOrWhiteSpace(this.IfUnmodifiedSince.Value))
                {
                    yield return this.IfUnmodifiedSince;
                }

                if (!string.IsNullOrWhiteSpace(this.MaxForwards.Value))
                {
                    yield return this.MaxForwards;
                }

                if (!string.IsNullOrWhiteSpace(this.ProxyAuthorization.Value))
                {
                    yield return this.ProxyAuthorization;
                }

                if (!string.IsNullOrWhiteSpace(this.Range.Value))
                {
                    yield return this.Range;
                }

                if (!string.IsNullOrWhiteSpace(this.Referer.Value))
                {
                    yield return this.Referer;
                }

                if (!string.IsNullOrWhiteSpace(this.TE.Value))
                {
                    yield return this.TE;
                }

                if (!string.IsNullOrWhiteSpace(this.UserAgent.Value))
                {
                    yield return this.UserAgent;
                }
            }
        }

        /// <summary>
        /// Yields the headers whose HeaderParameterType equals HeaderParameterType.Computed, in the
        /// same fixed order as the other sequences.
        /// </summary>
        public IEnumerable<RequestHeader> IsComputed
        {
            get
            {
                // The check reads HeaderParameterType, which is a different member from the
                // ParameterType that the header Clone methods copy.
                if (this.Accept.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.Accept;
                }

                if (this.AcceptCharset.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.AcceptCharset;
                }

                if (this.AcceptEncoding.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.AcceptEncoding;
                }

                if (this.AcceptLanguage.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.AcceptLanguage;
                }

                if (this.Authorization.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.Authorization;
                }

                if (this.Expect.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.Expect;
                }

                if (this.From.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.From;
                }

                if (this.Host.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.Host;
                }

                if (this.IfMatch.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.IfMatch;
                }

                if (this.IfModifiedSince.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.IfModifiedSince;
                }

                if (this.IfNoneMatch.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.IfNoneMatch;
                }

                if (this.IfRange.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.IfRange;
                }

                if (this.IfUnmodifiedSince.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.IfUnmodifiedSince;
                }

                if (this.MaxForwards.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.MaxForwards;
                }

                if (this.ProxyAuthorization.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.ProxyAuthorization;
                }

                if (this.Range.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.Range;
                }

                if (this.Referer.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.Referer;
                }

                if (this.TE.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.TE;
                }

                if (this.UserAgent.HeaderParameterType == HeaderParameterType.Computed)
                {
                    yield return this.UserAgent;
                }
            }
        }

        /// <summary>
        /// Two containers are equal when each of the 19 header pairs is equal. Comparing through
        /// the getters creates missing headers on both instances, so the comparison itself can
        /// change both objects.
        /// </summary>
        public bool Equals(RequestHeaders other)
        {
            // Comparing against null is false before any header is read, so other's getters are
            // never touched in that case.
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            // The same instance is equal to itself without comparing or creating any headers.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // object.Equals treats two nulls as equal, one null as unequal, and otherwise calls
            // the first header's Equals. Evaluation stops at the first pair that differs, in field
            // order.
            return object.Equals(this.Accept, other.Accept) &&
                object.Equals(this.AcceptCharset, other.AcceptCharset) &&
                object.Equals(this.AcceptEncoding, other.AcceptEncoding) &&
                object.Equals(this.AcceptLanguage, other.AcceptLanguage) &&
                object.Equals(this.Authorization, other.Authorization) &&
                object.Equals(this.Expect, other.Expect) &&
                object.Equals(this.From, other.From) &&
                object.Equals(this.Host, other.Host) &&
                object.Equals(this.IfMatch, other.IfMatch) &&
                object.Equals(this.IfModifiedSince, other.IfModifiedSince) &&
                object.Equals(this.IfNoneMatch, other.IfNoneMatch) &&
                object.Equals(this.IfRange, other.IfRange) &&
                object.Equals(this.IfUnmodifiedSince, other.IfUnmodifiedSince) &&
                object.Equals(this.MaxForwards, other.MaxForwards) &&
                object.Equals(this.ProxyAuthorization, other.ProxyAuthorization) &&
                object.Equals(this.Range, other.Range) &&
                object.Equals(this.Referer, other.Referer) &&
                object.Equals(this.TE, other.TE) &&
                object.Equals(this.UserAgent, other.UserAgent);
        }

        /// <summary>
        /// Guards against null, the same instance and a differing runtime type before handing over
        /// to the typed Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(obj, null))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires exactly the same runtime type, so an instance of a class derived from
            // RequestHeaders never equals a plain RequestHeaders through this overload.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            // The cast is safe because the type check above has passed.
            return Equals((RequestHeaders)obj);
        }

        /// <summary>
        /// Returns the same value for every instance, so equal containers always share a hash code.
        /// Hashed collections then tell instances apart only through Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return -1;
        }

        /// <summary>
        /// Inside this class, Equals(left, right) binds to the static object.Equals. Two nulls
        /// compare equal and one null compares unequal, with no NullReferenceException, and
        /// otherwise the virtual Equals(object) above decides.
        /// </summary>
        public static bool operator ==(RequestHeaders left, RequestHeaders right)
        {
            return Equals(left, right);
        }

        /// <summary>
        /// Always the exact negation of the == operator, including for null operands.
        /// </summary>
        public static bool operator !=(RequestHeaders left, RequestHeaders right)
        {
            return !Equals(left, right);
        }
    }

    /// <summary>
    /// Generated for the http://elberix.se/connector/rest/1.1
    /// namespace and is intentionally similar to the available headers <see cref="System.Net.HttpRequestHeader" />.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class Accept : RequestHeader
    {
        /// <summary>
        /// Sets the fixed identity of this header, after the base constructor has set up the rest.
        /// </summary>
        public Accept() : base()
        {
            // The indexer on RequestHeaders matches this exact string, so changing it would
            // disconnect Accept from its "Accept" case.
            this.Name = "Accept";
            this.IsMandatory = false;
        }

        /// <summary>
        ///   Clones this instance.
        /// </summary>
        /// <returns>RequestHeader.</returns>
        public override RequestHeader Clone()
        {
            // The copy gets Name from its constructor and takes the listed properties from this
            // instance. It always gets a new ComputedParameterCode, whose Code is copied, or empty
            // when the source has none. Its Identifier is "ComputedParameter_" followed by a new
            // GUID written as 32 hex digits with no hyphens, so no two clones share an identifier.
            return new Accept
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
                ComputedParameterCode = new ComputedParameterCode
                {
                    Code = ComputedParameterCode?.Code ?? string.Empty,
                    Identifier = "ComputedParameter_" + System.Guid.NewGuid().ToString("N")
                }
            };
        }
    }

    /// <summary>
    /// Generated for the http://elberix.se/connector/rest/1.1
    /// namespace and is intentionally similar to the available headers <see cref="System.Net.HttpRequestHeader" />.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class AcceptCharset : RequestHeader
    {
        /// <summary>
        /// Sets the fixed identity of this header after the base constructor has run.
        /// </summary>
        public AcceptCharset() : base()
        {
            // Must equal the "Accept-Charset" case in the RequestHeaders indexer, including the
            // hyphen and the casing.
            this.Name = "Accept-Charset";
            this.IsMandatory = false;
        }

        /// <summary>
        ///   Clones this instance.
        /// </summary>
        /// <returns>RequestHeader.</returns>
        public override RequestHeader Clone()
        {
            // Works like Accept.Clone: the listed properties are copied, and a new
            // ComputedParameterCode gets the copied Code, or empty, plus a freshly generated
            // identifier.
            return new AcceptCharset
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
                ComputedParameterCode = new ComputedParameterCode
                {
                    Code = ComputedParameterCode?.Code ?? string.Empty,
                    Identifier = "ComputedParameter_" + System.Guid.NewGuid().ToString("N")
                }
            };
        }
    }

    /// <summary>
    /// Generated for the http://elberix.se/connector/rest/1.1
    /// namespace and is intentionally similar to the available headers <see cref="System.Net.HttpRequestHeader" />.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class AcceptEncoding : RequestHeader
    {
        /// <summary>
        /// Sets the fixed identity of this header after the base constructor has run.
        /// </summary>
        public AcceptEncoding() : base()
        {
            // Must equal the "Accept-Encoding" case in the RequestHeaders indexer, or the indexer
            // ignores this header.
            this.Name = "Accept-Encoding";
            this.IsMandatory = false;
        }

        /// <summary>
        ///   Clones this instance.
        /// </summary>
        /// <returns>RequestHeader.</returns>
        public override RequestHeader Clone()
        {
            // Returns an AcceptEncoding, which the indexer setter's cast requires. The computed
            // code gets a new identifier, so clones never share one with their source.
            return new AcceptEncoding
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
                ComputedParameterCode = new ComputedParameterCode
                {
                    Code = ComputedParameterCode?.Code ?? string.Empty,
                    Identifier = "ComputedParameter_" + System.Guid.NewGuid().ToString("N")
                }
            };
        }
    }

    /// <summary>
    /// Generated for the http://elberix.se/connector/rest/1.1
    /// namespace and is intentionally similar to the available headers <see cref="System.Net.HttpRequestHeader" />.
    /// </summary>
    [DataContract(IsReference = true, Namespace = "http://elberix.se/connector/rest/1.1")]
    public class AcceptLanguage : RequestHeader
    {
        /// <summary>
        /// Sets the fixed identity of this header after the base constructor has run.
        /// </summary>
        public AcceptLanguage() : base()
        {
            // Must equal the "Accept-Language" case in the RequestHeaders indexer, because the
            // header is looked up by this string.
            this.Name = "Accept-Language";
            this.IsMandatory = false;
        }

        /// <summary>
        ///   Clones this instance.
        /// </summary>
        /// <returns>RequestHeader.</returns>
        public override RequestHeader Clone()
        {
            // Same copying rule as the other header Clone methods. A source with a null
            // ComputedParameterCode still yields a clone with a non-null one whose Code is empty.
            return new AcceptLanguage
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
                ComputedParameterCode = new ComputedParameterCode
                {
                    Code = ComputedParameterCode?.Code ?? string.Empty,
                    Identifier = "ComputedParameter_" + System.Guid.NewGuid().ToString("N")
                }
            };
        }
    }
}
