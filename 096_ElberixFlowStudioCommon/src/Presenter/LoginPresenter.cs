/*
 * Keeps the login form's state in one model, stores the saved server list as XML in a settings
 * folder, contacts the typed server and logs in to it. OnLoadAsync must run first, because it
 * records the folder that AddServer writes to and binds the model to the view. Connect yields the
 * contact that Login needs. Login starts the session with the password, or with a token from the
 * external acquirer, and marks the matching saved server as last used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Strings;
using Elberix.Flow.Studio.Common.Model;
using Elberix.Flow.Studio.Common.TokenAcquirers;

namespace Elberix.Flow.Studio.Common.Presenter
{
    /// <summary>
    /// The login form's logic: the saved servers (servers.xml in the settings folder), the contact
    /// with the chosen server and the log-in, by password or by an Azure / OpenId bearer token.
    /// </summary>
    public class LoginPresenter
    {
        private const string ServersFile = "servers.xml";
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(List<ServerModel>));
        private readonly ILoginView view;
        private readonly DesignerClientProvider clientProvider;
        private readonly LoginModel model = new LoginModel();
        private string settingsFolder;

        public LoginPresenter(ILoginView view, DesignerClientProvider clientProvider)
        {
            this.view = view;
            this.clientProvider = clientProvider;
        }

        public async Task OnLoadAsync(string settingsFolder)
        {
            this.settingsFolder = settingsFolder;
            var file = Path.Combine(settingsFolder, ServersFile);
            if (File.Exists(file))
            {
                // Reads the file on a pool thread. The await finishes before BindModel, so the
                // view gets the loaded list; with no file, the empty list stays.
                await Task.Run(() =>
                {
                    using var stream = File.OpenRead(file);
                    model.Servers = (List<ServerModel>)serializer.Deserialize(stream);
                });
            }
            view.BindModel(model);
        }

        public List<ServerModel> GetServers() => model.Servers;

        /// <summary>
        /// Writes to the folder kept by OnLoadAsync, so that call has to come first.
        /// </summary>
        public void AddServer(ServerModel server)
        {
            model.Servers.Add(server);
            SaveCurrentServerList(settingsFolder);
        }

        /// <summary>
        /// Changes only the list in memory; the file changes on the next save.
        /// </summary>
        public void RemoveServer(ServerModel server) => model.Servers.Remove(server);

        public void SaveCurrentServerList(string settingsFolder)
        {
            // Creates the folder when needed. File.Create then overwrites servers.xml with the
            // whole current list.
            Directory.CreateDirectory(settingsFolder);
            using var stream = File.Create(Path.Combine(settingsFolder, ServersFile));
            serializer.Serialize(stream, model.Servers);
        }

        public void SetLastSelectedItem(ServerModel server)
        {
            foreach (var s in model.Servers)
            {
                // Compares references, so only that exact object ends up marked. A server not in
                // the list leaves none marked.
                s.LastUsed = s == server;
            }
        }

        public void SetServerUrl(string url)
        {
            model.ServerUrl = url;
            model.PinOrUrl = url;
        }

        public string CurrentUrl() => model.PinOrUrl;

        /// <summary>
        /// The server typed in, when it answers: null otherwise.
        /// </summary>
        public async Task<(string pin, string url)?> CheckServerUrlAsync()
        {
            var result = await clientProvider.CreateClient(CurrentUrl()).MakeContact(true);
            // On success, pairs the typed text with the address the client resolved, which may
            // differ from it.
            return result.IsSuccess ? (model.PinOrUrl, result.Result.FlowClient.ServerAddress) : null;
        }

        public async Task<FlowServerContact> Connect()
        {
            // Blank input is refused before any network call.
            if (string.IsNullOrWhiteSpace(CurrentUrl()))
            {
                throw new FlowClientUserMessageException("Please enter the server.");
            }
            var result = await clientProvider.CreateClient(CurrentUrl()).MakeContact(true);
            if (result.IsSuccess)
            {
                return result.Result;
            }
            var failure = result.Failure;
            // A server that answered with a failure gives its own message in English texts. Any
            // other failure becomes a network error that carries the transport or other exception.
            if (failure.ServerFailure != null)
            {
                throw failure.ServerFailure.ToUserMessageException(new Translations("en"));
            }
            throw new FlowClientUserMessageException($"The server {CurrentUrl()} cannot be reached.", failure.TransportException ?? failure.OtherException)
            {
                IsNetworkError = true
            };
        }

        /// <summary>
        /// Logs in to the contacted server and makes it the last used one. Null when the Azure /
        /// OpenId sign-in gave no token. A refusal is thrown with errorPrefixMessage before it.
        /// </summary>
        public async Task<FlowSession> Login(string settingsFolder, FlowServerContact contact, string errorPrefixMessage)
        {
            string token = null;
            if (model.UseExternalAuthentication)
            {
                // With external authentication, a failed token acquisition ends the login with
                // null and no session.
                var acquired = await new ADALAzureActiveDirectoryTokenAcquirer().GetAccessToken();
                if (!acquired.Item1)
                {
                    return null;
                }
                token = acquired.Item2;
            }
            FlowSession session;
            try
            {
                // The password is sent only when there is no token.
                session = await contact.StartSession(model.User, token == null ? model.Password : null, new List<SharedExternalCredential>(), token);
            }
            catch (FlowClientUserMessageException ex) when (errorPrefixMessage != null)
            {
                // Only when a prefix is given is a user-message failure rewrapped, with the prefix
                // on its own line above the original text.
                throw new FlowClientUserMessageException(errorPrefixMessage + Environment.NewLine + ex.Message, ex);
            }
            // The match is by the resolved address with exact comparison. An unsaved server leaves
            // the file untouched.
            var server = model.Servers.FirstOrDefault(s => s.Url == contact.FlowClient.ServerAddress);
            if (server != null)
            {
                SetLastSelectedItem(server);
                SaveCurrentServerList(settingsFolder);
            }
            return session;
        }
    }
}
