/*
 * Declares a REST client contract built on RestSharp's Method enum. Each call names a resource and
 * returns the response as T. Optional arguments cover parameter and header lists, a JSON body, a
 * content-decryption switch and a timeout. Get and Post variants fix the method, while Execute and
 * ExecuteAsync take it as an argument. Each has a synchronous and a Task-based form.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using RestSharp;

namespace Elberix.Flow.Client.Portal2.Misc.NcRestClient
{
    public interface INcRestClient
    {
        /// <summary>
        /// Both lists default to null, so an implementation has to treat null as meaning no
        /// parameters or headers.
        /// </summary>
        T ExecuteGet<T>(string resource, 
            List<NcParameter> parameters = null,
            List<NcHeader> headers = null, 
            object jsonBody = null,
            bool decryptContent = false,
            int? timeout = null);
        T ExecutePost<T>(string resource, 
            List<NcParameter> parameters = null,
            List<NcHeader> headers = null, 
            object jsonBody = null,
            bool decryptContent = false,
            int? timeout = null);
        /// <summary>
        /// All six members share the same optional arguments after the method and resource, so a
        /// change to one signature should be mirrored in the others.
        /// </summary>
        T Execute<T>(Method method, 
            string resource,
            List<NcParameter> parameters = null,
            List<NcHeader> headers = null,
            object jsonBody = null,
            bool decryptContent = false,
            int? timeout = null);
        Task<T> ExecuteAsync<T>(Method method, 
            string resource, 
            List<NcParameter> parameters = null,
            List<NcHeader> headers = null, 
            object jsonBody = null,
            bool decryptContent = false,
            int? timeout = null);  
        Task<T> ExecuteGetAsync<T>(string resource,
            List<NcParameter> parameters = null, 
            List<NcHeader> headers = null, 
            object jsonBody = null,
            bool decryptContent = false,
            int? timeout = null);
        Task<T> ExecutePostAsync<T>(string resource,
            List<NcParameter> parameters = null, 
            List<NcHeader> headers = null, 
            object jsonBody = null,
            bool decryptContent = false,
            int? timeout = null);
    }
}
