/*
 * Runs a named workflow on a remote flow server by posting its string parameters as JSON over
 * HTTP. The constructor that was used decides how the caller is identified: either three headers
 * carrying user, environment and language, or a single token header. Run reads whichever fields
 * that constructor filled. CreatePostUri builds the target address, and any reply without a
 * success status is thrown as a WorkflowExecutionException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ElbeRix.Flow.DistributedSystem.Core
{
    public class WorkflowRunner
    {
        /// <summary>
        /// Sets up header-based identity and leaves token null, which is what makes Run send the
        /// three identity headers.
        /// </summary>
        public WorkflowRunner(string flowServerAddress, string userId, string language, string environment)
        {
            if (string.IsNullOrEmpty(flowServerAddress))
            {
                throw new ArgumentException("Argument 'flowServerAddress' must not be null or empty.");
            }
            if (string.IsNullOrEmpty(userId))
            {
                throw new ArgumentException("Argument 'userId' must not be null or empty.");
            }
            if (string.IsNullOrEmpty(language))
            {
                throw new ArgumentException("Argument 'language' must not be null or empty.");
            }
            if (string.IsNullOrEmpty(environment))
            {
                throw new ArgumentException("Argument 'environment' must not be null or empty.");
            }

            this.flowServerAddress = flowServerAddress;
            this.userId            = userId;
            this.language          = language;
            this.environment       = environment;
        }

        /// <summary>
        /// Sets up token identity and leaves userId, language and environment null; they are never
        /// sent, because Run takes the token branch whenever token is non-empty.
        /// </summary>
        public WorkflowRunner(string flowServerAddress, string token)
        {
            if (string.IsNullOrEmpty(flowServerAddress))
            {
                throw new ArgumentException("Argument 'flowServerAddress' must not be null or empty.");
            }
            if (string.IsNullOrEmpty(token))
            {
                throw new ArgumentException("Argument 'token' must not be null or empty.");
            }

            this.flowServerAddress = flowServerAddress;
            this.token = token;
        }

        /// <summary>
        /// Completes with no result when the server answers with a success status, and throws
        /// otherwise.
        /// </summary>
        public async Task Run(string workflow, IReadOnlyDictionary<string, string> parameters)
        {
            if (string.IsNullOrEmpty(workflow))
            {
                throw new ArgumentException("Argument 'workflow' must not be null or empty.");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // Creates a new client for each call and disposes it at the end, so the headers added
            // below apply only to this request.
            using (var client = new HttpClient())
            {
                if (string.IsNullOrEmpty(this.token))
                {
                    client.DefaultRequestHeaders.Add("UserName", this.userId);
                    client.DefaultRequestHeaders.Add("Environment", this.environment);
                    client.DefaultRequestHeaders.Add("LanguageCode", this.language);
                }
                else
                {
                    client.DefaultRequestHeaders.Add("Token", this.token);
                }

                // Serializes the dictionary as a flat JSON object, for example {"a":"1"} for the
                // single pair a=1.
                var content = JsonConvert.SerializeObject(parameters);

                var response = await client.PostAsync(
                    CreatePostUri(workflow),
                    new StringContent(content, Encoding.UTF8, "application/json"));

                if (!response.IsSuccessStatusCode)
                {
                    // A 500 reply passes its body text on as the exception message; any other
                    // failure status gives only the status name, for example "NotFound" for 404.
                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        var message = await response.Content.ReadAsStringAsync();
                        throw new WorkflowExecutionException(message);
                    }
                    else
                    {
                        throw new WorkflowExecutionException(response.StatusCode.ToString());
                    }
                }
            }
        }

        private string CreatePostUri(string workflowName)
        {
            if (string.IsNullOrEmpty(workflowName))
            {
                throw new ArgumentException("Argument 'workflowName' must not be null or empty.");
            }

            var builder = new UriBuilder(this.flowServerAddress)
            {
                Path  = "api/execution/run2/",
                Query = "id=" + workflowName
            };

            return builder.ToString();
        }

        /// <summary>
        /// Set only by the constructors and afterwards only read, by Run and CreatePostUri.
        /// </summary>
        private string flowServerAddress;
        private string userId;
        private string language;
        private string environment;
        private string token;
    }
}
