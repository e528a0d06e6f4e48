/*
 * Answers name checks for the SQL validator by calling a remote UI host service and remembering
 * each answer per instance. Both checks use plain dictionaries, so asking the same question again
 * makes no further service call for the life of the object, and no entry is ever removed.
 */
using System.Collections.Generic;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Requests;
using Elberix.Connector.Shared.DesignTime.Responses;
using Elberix.Connector.UI.Interop.Services;

namespace Elberix.Connector.UI.Database
{
    public class UIHost : IUIHost
    {
        private readonly IServiceClient<IUIHostService> service;
        public UIHost(IServiceClient<IUIHostService> service)
        {
            this.service = service;
        }

        /// <summary>
        /// Keyed by the name with the allowEmpty flag appended as 'True' or 'False', e.g.
        /// 'amountFalse', so the same name with the other flag is asked separately.
        /// </summary>
        private readonly Dictionary<string, bool> validVariableNameCache = new Dictionary<string, bool>();
        public bool IsValidVariableName(string variableName, bool allowEmpty)
        {
            if (validVariableNameCache.ContainsKey(variableName + allowEmpty.ToString()))
            {
                return validVariableNameCache[variableName + allowEmpty.ToString()];
            }
            CheckStringResponse type =  service.Call(s => s.IsValidVariableName(new CheckStringRequest
            {
                StringToCheck = variableName,
                AllowEmpty = allowEmpty
            }));
            // Add throws on an existing key; here it runs only after the lookup missed.
            validVariableNameCache.Add(variableName + allowEmpty.ToString(), type.IsValid);

            return type.IsValid;
        }

        /// <summary>
        /// Keyed by the keyword alone; the response's IsValid flag is returned as the answer, so
        /// true from the service is read as 'this word is reserved'.
        /// </summary>
        private readonly Dictionary<string, bool> keywordCache = new Dictionary<string, bool>();
        public bool IsReservedKeyword(string keyword)
        {
            if (keywordCache.ContainsKey(keyword))
            {
                return keywordCache[keyword];
            }
            CheckStringResponse type = service.Call(s => s.IsReservedKeyword(new CheckStringRequest
            {
                StringToCheck = keyword
            }));
            keywordCache.Add(keyword, type.IsValid);

            return type.IsValid;
        }
    }
}
