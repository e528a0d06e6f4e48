/*
 * One 1.0 header setting: a name, a value and two flags, with an RCH_ id generated on first read
 * when blank.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Legacy.v1._0
{
    [DataContract(Namespace = "http://elberix.se/connector/rest/1.0", Name = "Header", IsReference = true)]
    public class HeaderV1
    {
        private string id;

        [DataMember]
        public string Id
        {
            get
            {
                if (string.IsNullOrWhiteSpace(id))
                {
                    id = "RCH_" + Guid.NewGuid().ToString("N");
                }

                return id;
            }
            set => id = value;
        }

        [DataMember]
        public string DisplayName { get; set; }

        /// <summary>
        /// Removes leading digits and every non-word character, so 2X-Request-Id becomes
        /// XRequestId. Throws if DisplayName is null.
        /// </summary>
        public string OutputVariableName => Regex.Replace(DisplayName, @"^[0-9]*|[^\w]", "");

        [DataMember]
        public string Value { get; set; }

        [DataMember]
        public bool AllowOverride { get; set; }

        [DataMember]
        public bool Inherited { get; set; }

        /// <summary>
        /// Copies every member except Inherited. Reading Id first generates an id if it is blank,
        /// so the clone and the original share it.
        /// </summary>
        public HeaderV1 Clone()
        {
            return new HeaderV1
            {
                DisplayName = DisplayName,
                AllowOverride = AllowOverride,
                Value = Value,
                Id = Id
            };
        }
    }
}
