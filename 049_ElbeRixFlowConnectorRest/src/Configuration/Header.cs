/*
 * Models an HTTP header parameter: a fixed header kind, a default value with override and
 * inheritance flags, optional value restrictions, and an Id that is generated on first read when
 * missing. HeaderParameterType maps the shared ParameterType onto a header-only enum.
 * OutputVariableName cuts Name down to identifier characters. Equality covers the restrictions in
 * order, the base comparison, and the header's flags and value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ElbeRix.Flow.Connector.Rest.ProjectTool;
using ElbeRix.Flow.Connector.Rest.ProjectTool.TreeNodes;
using ClassBuilder;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Controls.PropertyGrid;
using ElbeRix.Controls;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    [DataContract(Namespace = @"http://elberix.se/connector/rest/1.1",
        IsReference = true)]
    public class Header: Parameter, IEquatable<Header>
    {

        [DataMember]
        public string Value { get; set; }
        [DataMember]
        public bool AllowOverride { get; set; }
        [DataMember]
        public bool Inherited { get; set; }
        [DataMember]
        public List<string> ValueRestrictions = new List<string>();

        /// <summary>
        /// Copies only Name, DisplayName, AllowOverride, Value and Id. The clone gets a fresh empty
        /// ValueRestrictions list, and Inherited and both Requested flags stay false. Reading Id
        /// here generates one if it is missing, so the original and the clone share that Id.
        /// </summary>
        public Header Clone()
        {
            return new Header
            {
                Name = Name,
                DisplayName = DisplayName,
                AllowOverride = AllowOverride,
                Value = Value,
                Id = Id
            };
        }
        
        [Category("General")]
        [DisplayName("Parameter kind")]
        public override ParameterKind ParameterKind
        {
            get { return ParameterKind.Header; }
            // Discarded; the kind always reads Header.
            set
            {

            }
        }

        private string id;
        [DataMember]
        public string Id
        {
            get
            {
                // headers saved without an id get one generated on first access
                if (String.IsNullOrWhiteSpace(id))
                { 
                    // Format "N" gives 32 hex digits with no dashes. The value is stored, so later
                    // reads return the same Id, while setting null or whitespace makes the next
                    // read generate a new one.
                    id = "RCH_"+Guid.NewGuid().ToString("N");
                }
                return id;
            }
            set { id = value; }
        }


        [Category("Data type")]
        [DisplayName("Type")]
        public HeaderParameterType HeaderParameterType
        {
            get
            {
                // Converts by member name: a ParameterType whose name has no HeaderParameterType
                // match reads as String.
                if (!Enum.TryParse(ParameterType.ToString(), out HeaderParameterType headerParameterType))
                {
                    return HeaderParameterType.String;
                }
                else
                {
                    return headerParameterType;
                }

            }
            set
            {
                // Casts by numeric value, so a set followed by a get keeps its meaning only where
                // members with the same name have the same number in both enums.
                ParameterType = (ParameterType)value;
            }

        }

        public virtual bool RequestedToBeIncludedInInput { get; set; }
        public virtual bool RequestedToBeIncludedInOutput { get; set; }
        public string OutputVariableName
        {
            get
            {
                // Removes leading digits and every non-word character; "2x-Rate Limit" becomes
                // "xRateLimit".
                return Regex.Replace(Name, @"^[0-9]*|[^\w]", "");
            }
        }

        public bool Equals(Header other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;

            // The restriction lists must both be null or match element by element, in order.
            if (ValueRestrictions == null && other.ValueRestrictions != null) return false;
            if (ValueRestrictions != null && other.ValueRestrictions == null) return false;
            if (ValueRestrictions != null && other.ValueRestrictions != null && !ValueRestrictions.SequenceEqual(other.ValueRestrictions))
                return false;

            // Id is not compared here; besides the base check, both Requested flags, Value,
            // AllowOverride and Inherited must match.
            return base.Equals(other) && RequestedToBeIncludedInInput == other.RequestedToBeIncludedInInput && RequestedToBeIncludedInOutput == other.RequestedToBeIncludedInOutput && string.Equals(Value, other.Value) && AllowOverride == other.AllowOverride && Inherited == other.Inherited;
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((Header)obj);
        }

        /// <summary>
        /// A constant hash, as in EnumModel, so hashed collections fall back to Equals for every
        /// comparison.
        /// </summary>
        public override int GetHashCode()
        {
            return -1;
        }

        public static bool operator ==(Header left, Header right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Header left, Header right)
        {
            return !Equals(left, right);
        }
    }
}
