/*
 * Fluent builder for request parameters, created only through New(). Every method appends an
 * NcParameter and returns the same list for chaining. The named shorthands use
 * FlowServerParameters names and leave ParameterType null, so NcRestClient sends them as
 * query-string values. For example, New().UserName("a").LanguageCode("de") becomes USER_NAME=a and
 * LANGUAGE_CODE=de in the query.
 */
using System.Collections.Generic;
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models
{
    public class NcParameterList : List<NcParameter>
    {
        private readonly FlowServerParameters flowServerParameters;
        
        private NcParameterList()
        {
            flowServerParameters = new FlowServerParameters();
        }

        public static NcParameterList New()
        {
            return new NcParameterList();
        }

        #region Add

        /// <summary>
        /// The name/value form chains, and duplicates are kept as separate entries.
        /// </summary>
        public NcParameterList Add(string name, object value)
        {
            Add(new NcParameter(name, value));
            return this;
        }

        /// <summary>
        /// Use this overload to place a value outside the query string, such as in a header or URL
        /// segment, by giving an explicit ParameterType.
        /// </summary>
        public NcParameterList Add(string name, object value,ParameterType parameterType)
        {
            Add(new NcParameter(name, value, parameterType));
            return this;
        }

        #endregion Add
        
        #region Flow Server Paratemers

        public NcParameterList WorkflowIdentity(object value)
        {
            Add(new NcParameter(flowServerParameters.WorkflowIdentity, value));
            return this;
        }

        public NcParameterList CustomPropertyName(string name)
        {
            Add(new NcParameter(flowServerParameters.CustomPropertyName, name));
            return this;
        }

        public NcParameterList UserName(string name)
        {
            Add(new NcParameter(flowServerParameters.UserName, name));
            return this;
        }

        public NcParameterList LanguageCode(string code)
        {
            Add(new NcParameter(flowServerParameters.LanguageCode, code));
            return this;
        }

        public NcParameterList DeviceId(string id)
        {
            Add(new NcParameter(flowServerParameters.DeviceId, id));
            return this;
        }

        public NcParameterList OperatingSystem(string system)
        {
            Add(new NcParameter(flowServerParameters.OperatingSystem, system));
            return this;
        }
        
        public NcParameterList SecretToken(string token)
        {
            Add(new NcParameter(flowServerParameters.SecretToken, token));
            return this;
        }
        
        #endregion Flow Server Parameters
        
    }
}
