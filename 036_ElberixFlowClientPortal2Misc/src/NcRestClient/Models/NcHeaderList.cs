/*
 * Fluent builder for request headers. New() is the only way to create one, and each shorthand
 * appends an NcHeader named after the matching FlowServerParameters constant, then returns the
 * same list for chaining. For example, NcHeaderList.New().SittingKey(k).DeviceId(d) holds
 * SITTING_KEY and DEVICE_ID entries, ready to pass to NcRestClient. Nothing removes duplicates, so
 * calling a method twice adds a second entry.
 */
using System.Collections.Generic;

namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models
{
    public class NcHeaderList : List<NcHeader>
    {
        private readonly FlowServerParameters flowServerParameters;
        
        private NcHeaderList()
        {
            flowServerParameters = new FlowServerParameters();
        }

        public static NcHeaderList New()
        {
            return new NcHeaderList();
        }

        /// <summary>
        /// Adds to List.Add a name/value form that returns the list, so calls can chain.
        /// </summary>
        public NcHeaderList Add(string name, string value)
        {
            Add(new NcHeader(name, value));
            return this;
        }
        
        public NcHeaderList SittingKey(string key)
        {
            Add(flowServerParameters.SittingKey, key);
            return this;
        }
        
        public NcHeaderList SessionKey(string key)
        {
            Add(flowServerParameters.SessionKey, key);
            return this;
        }
        
        public NcHeaderList SecretToken(string token)
        {
            Add(flowServerParameters.SecretToken, token);
            return this;
        }
        
        public NcHeaderList UserName(string name)
        {
            Add(flowServerParameters.UserName, name);
            return this;
        }

        /// <summary>
        /// Uses the session service spelling "User", not USER_NAME.
        /// </summary>
        public NcHeaderList SessionServiceUserName(string name)
        {
            Add(flowServerParameters.SessonServiceUserName, name);
            return this;
        }
        
        public NcHeaderList DeviceId(string id)
        {
            Add(flowServerParameters.DeviceId, id);
            return this;
        }

        public NcHeaderList OperatingSystem(string system)
        {
            Add(flowServerParameters.OperatingSystem, system);
            return this;
        }
        
        /// <summary>
        /// Uses "Language", the session service name.
        /// </summary>
        public NcHeaderList SessionServiceLanguage(string lang)
        {
            Add(flowServerParameters.SessionServiceLanguage, lang);
            return this;
        }
    }
}
