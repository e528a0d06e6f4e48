/*
 * Runs once as a background service when the host starts. First it adds a partner for each
 * configured default flow server whose registration URL is not yet known, decrypting the
 * configured password when possible. InitializeAsync then gives every HTTP-poll partner an RSA key
 * pair if it lacks one and asks the partner queue to activate polling. It also brings the stored
 * feature flags in line with those the providers report. On Windows, a resume from sleep re-runs
 * the key-and-activation pass, using the stopping token kept in a field.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using UsernameAuthorization = Elberix.Connector.Service.Core.Areas.Partner.Model.UsernameAuthorization;
using ApiKeyAuthorization = Elberix.Connector.Service.Core.Areas.Partner.Model.ApiKeyAuthorization;
using ApiKeyLocation = Elberix.Connector.Service.Core.Areas.Partner.Model.ApiKeyLocation;
using HttpBaseUri = Elberix.Connector.Service.Core.Areas.Partner.Model.HttpBaseUri;
using PartnerTag = Elberix.Connector.Service.Core.Areas.Partner.Model.PartnerTag;
using Elberix.Connector.Shared;
using Elberix.Connector.Runtime.Services;
using IGuidService = Elberix.Connector.Runtime.Services.IGuidService;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using System.Text;
using System.Security.Cryptography;

using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Elberix.Connector.Service.Core.Areas.FeatureControl.Model;
using Elberix.Connector.Service.Core.Areas.FeatureControl.Services;

namespace Elberix.Connector.Service.Core;

public class StartupService : BackgroundService
{
    private readonly IPartnerManagementQueueService partnerManagementQueueService;
    private readonly IConfiguration configuration;
    private readonly IConnectorServiceInformation connectorServiceInformation;
    private readonly IGuidService guidService;
    private readonly IEnumerable<IFeatureFlagProvider> featureFlagProviders;
    private readonly IFeatureFlagRepository featureFlagRepository;
    /// <summary>
    /// Captured in ExecuteAsync because the power-mode handler has no token of its own. Until
    /// ExecuteAsync runs it holds the default token, which never cancels.
    /// </summary>
    private CancellationToken frameworkCancellationToken;
    public StartupService(IPartnerManagementQueueService partnerManagementQueueService, IConfiguration configuration, IConnectorServiceInformation connectorServiceInformation, IGuidService guidService, IEnumerable<IFeatureFlagProvider> featureFlagProviders, IFeatureFlagRepository featureFlagRepository)
    {
        this.partnerManagementQueueService = partnerManagementQueueService;
        this.configuration = configuration;
        this.connectorServiceInformation = connectorServiceInformation;
        this.guidService = guidService;
        this.featureFlagProviders = featureFlagProviders;
        this.featureFlagRepository = featureFlagRepository;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        frameworkCancellationToken = stoppingToken;
        // Power events are used only on Windows. Dispose removes this subscription again.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            SystemEvents.PowerModeChanged += SystemEventsOnPowerModeChanged;
        }
        // Binds an array from DefaultServers:DefaultServer. If the section is absent, the result
        // is null and the loop is skipped.
        var defaultFlowServers = configuration.GetSection("DefaultServers:DefaultServer").Get<FlowServer[]>();
        if (defaultFlowServers != null)
        {
            foreach (FlowServer endpoint in defaultFlowServers)
            {
                // An entry whose URL starts with "#" is skipped, which lets a server be disabled
                // in configuration without removing it.
                if (!endpoint.Url.StartsWith("#"))
                {
                    // Adds a trailing slash so that the exact comparison with stored registration
                    // URLs matches. For example, ".../flow" becomes ".../flow/" and equals a
                    // partner stored as ".../flow/".
                    if (!endpoint.Url.EndsWith("/"))
                    {
                        endpoint.Url = endpoint.Url + "/";
                    }

                    // The partner list is fetched again for each server. A partner added for an
                    // earlier entry is then seen, so two entries with the same URL create only one
                    // partner.
                    var partners = await partnerManagementQueueService.ListPartners(stoppingToken);
                    var existingFlowPartners = partners.FirstOrDefault(p => p.HttpPoll.RegistrationUrl == endpoint.Url);

                    if (existingFlowPartners == null)
                    {
                        try
                        {
                            // The key is the connector id in "N" format, 32 hex digits without
                            // hyphens. Any failure is swallowed and the password is kept exactly
                            // as configured. Failures include an empty value, a plain-text value,
                            // bad base64 or a wrong key.
                            endpoint.Password = DecryptStringAES(endpoint.Password, connectorServiceInformation.Id.ToString("N"));
                        }
                        catch
                        {

                        }
                        // The new partner has two integrations. HttpApi admits calls from the
                        // partner, using implicit and API-key authorization. HttpPoll registers at
                        // the server URL, with the configured user and password used for calls
                        // from this service to the partner.
                        var defaultPartner = new Partner()
                        {
                            Id = guidService.NewGuid(),
                            IntegrationTypes = new List<PartnerIntegration>(){
                                new HttpApi(){
                                    // Base URIs come from the hosting addresses. If none are
                                    // configured, the list is empty.
                                    Enabled = true,
                                    BaseUris = connectorServiceInformation.HostingAddresses == null ? new() : connectorServiceInformation.HostingAddresses.HostingAddress.Select(
                                        (ha) => new HttpBaseUri()
                                        {
                                            Enabled = true,
                                            Uri = ha.Url
                                        }).ToList(),
                                    Authorizations = new(){
                                        new Implicit()
                                        {
                                            // The API key is a fresh GUID string, expected in the
                                            // "NC-FS-CS-ApiKey" HTTP header.
                                            ServiceToPartner = false,
                                            PartnerToService = true
                                        },
                                        new ApiKeyAuthorization()
                                        {
                                            PartnerToService = true,
                                            Location = ApiKeyLocation.HttpHeader,
                                            KeyName = "NC-FS-CS-ApiKey",
                                            Key = guidService.NewGuid().ToString()
                                        }
                                    }
                                },
                                new HttpPoll()
                                {
                                    RegistrationUrl = endpoint.Url,
                                    Enabled = true,
                                    Authorizations = new(){
                                        new UsernameAuthorization()
                                        {
                                            User = endpoint.User,
                                            Password = endpoint.Password,
                                            ServiceToPartner = true,
                                            PartnerToService = false
                                        }
                                    }
                                }
                            },
                            Tags = new List<PartnerTag>()
                            {
                                new PartnerTag()
                                {
                                    // The tag marks partners created from default server
                                    // configuration.
                                    Tag = "FlowServer"
                                }
                            }
                        };

                        // Waits until the queue has processed the add, so the next ListPartners
                        // call in this loop already contains the new partner.
                        await partnerManagementQueueService.EnqueueAndWaitForResponse(new InternalAddPartnerRequest()
                        {
                            Partner = defaultPartner
                        }, stoppingToken);
                    }
                }
            }
        }

        // Runs after default partners are added, so new partners also get keys and activation.
        await InitializeAsync(stoppingToken);

        // Runs the key-and-activation pass again and blocks on it. If the host stops while
        // waiting, Wait throws OperationCanceledException, which ends ExecuteAsync.
        ReRegisterHttpPollPartners(frameworkCancellationToken).Wait(frameworkCancellationToken);
    }

    /// <summary>
    /// Does the key-and-activation pass for HTTP-poll partners, then synchronises feature flags.
    /// Partners are handled one at a time, each awaiting the queue's response before the next.
    /// </summary>
    public async Task InitializeAsync(CancellationToken cancellationToken)
    {
        var partnersAndGroups = await partnerManagementQueueService.ListPartners(cancellationToken);

        foreach (var endpoint in partnersAndGroups.Where(p => p.IntegrationTypes.OfType<HttpPoll>().Any()))
        {
            // Keys are generated only when the private key is blank, so existing keys survive
            // restarts. The new keys are stored before activation is requested.
            if (string.IsNullOrWhiteSpace(endpoint.PrivateKey))
            {
                RSA rsaForKeyExchange = RSA.Create();
                endpoint.PrivateKey = rsaForKeyExchange.ToXmlString2(true);
                endpoint.PublicKey = rsaForKeyExchange.ToXmlString2(false);
                await partnerManagementQueueService.UpdatePartner(endpoint, cancellationToken);
            }

            await partnerManagementQueueService.EnqueueAndWaitForResponse(new ActivateHttpPollRequest()
            {
                PartnerId = endpoint.Id
            }, cancellationToken);
        }
        
        // Flags are matched by Name only. For example, with stored {A, B} and provided {B, C}, A
        // is deleted, C is added, and B is updated if its description differs.
        if (featureFlagProviders is not null)
        {
            // This is a lazy query. Every later use re-enumerates it, and the All and Any lambdas
            // do so once per stored flag, so providers' GetApplicableFeatureFlags is called many
            // times.
            var allFeatureFlags = featureFlagProviders.SelectMany(f => f.GetApplicableFeatureFlags());

            var existingFlags = await featureFlagRepository.ListAsync(cancellationToken);

            var outOfDateFlags = existingFlags
                .Where(ef => allFeatureFlags.All(af => af.Name != ef.Name));

            foreach (FeatureFlag flg in outOfDateFlags)
            {
                await featureFlagRepository.DeleteAsync(flg, cancellationToken);
            }

            var missingFlags = allFeatureFlags
                .Where(af => existingFlags.All(ef => ef.Name != af.Name));

            foreach (FeatureFlag flg in missingFlags)
            {
                await featureFlagRepository.AddAsync(flg, cancellationToken);
            }

            // Only a differing description triggers an update, and the provider's flag object is
            // what gets written.
            var modifiedFlags = allFeatureFlags
                .Where(af => existingFlags.Any(ef => ef.Name == af.Name && ef.Description != af.Description));

            foreach (var flg in modifiedFlags)
            {
                await featureFlagRepository.UpdateAsync(flg, cancellationToken);
            }
        }
    }

    /// <summary>
    /// Runs on the system events thread and blocks it until re-registration finishes. Only the
    /// Resume mode triggers the pass.
    /// </summary>
    private void SystemEventsOnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && e.Mode == PowerModes.Resume)
        {
            try
            {
                ReRegisterHttpPollPartners(frameworkCancellationToken).Wait(frameworkCancellationToken);
            }
            catch (Exception)
            {
                // Failures and host shutdown must not escape onto the system events thread.
            }
        }
    }

    /// <summary>
    /// Repeats the partner part of InitializeAsync without the feature-flag sync. It lists
    /// HTTP-poll partners, adds missing keys and requests activation for each.
    /// </summary>
    private async Task ReRegisterHttpPollPartners(CancellationToken cancellationToken)
    {
        var partnersAndGroups = await partnerManagementQueueService.ListPartners(cancellationToken);

        foreach (var endpoint in partnersAndGroups.Where(p => p.IntegrationTypes.OfType<HttpPoll>().Any()))
        {
            if (string.IsNullOrWhiteSpace(endpoint.PrivateKey))
            {
                RSA rsaForKeyExchange = RSA.Create();
                endpoint.PrivateKey = rsaForKeyExchange.ToXmlString2(true);
                endpoint.PublicKey = rsaForKeyExchange.ToXmlString2(false);
                await partnerManagementQueueService.UpdatePartner(endpoint, cancellationToken);
            }

            await partnerManagementQueueService.EnqueueAndWaitForResponse(new ActivateHttpPollRequest()
            {
                PartnerId = endpoint.Id
            }, cancellationToken);
        }
    }

    /// <summary>
    /// Unsubscribing matters because SystemEvents is static, and its event would otherwise keep a
    /// reference to this disposed service.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        GC.SuppressFinalize(this);

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            SystemEvents.PowerModeChanged -= SystemEventsOnPowerModeChanged;
        }
    }

    /// <summary>
    /// The fixed salt must equal the one used when the password was encrypted, or key derivation
    /// gives a different key.
    /// </summary>
    private static readonly byte[] Salt = Encoding.ASCII.GetBytes("REPLACE_WITH_SALT");
    /// <summary>
    /// Expects base64 of a 4-byte IV length, then the IV, then the AES ciphertext. The key comes
    /// from Rfc2898DeriveBytes over the secret and salt, and the plaintext is read back as text. An
    /// empty input throws ArgumentNullException and bad base64 throws FormatException. A wrong key
    /// or padding typically throws CryptographicException.
    /// </summary>
    private static string DecryptStringAES(string cipherText, string sharedSecret)
    {
        if (string.IsNullOrEmpty(cipherText))
        {
            throw new ArgumentNullException("cipherText");
        }
        if (string.IsNullOrEmpty(sharedSecret))
        {
            throw new ArgumentNullException("sharedSecret");
        }

        Aes? aesAlg = null;

        try
        {
            using (Rfc2898DeriveBytes key = new(sharedSecret, Salt))
            {
                byte[] bytes = Convert.FromBase64String(cipherText);
                using (MemoryStream msDecrypt = new(bytes))
                {
                    aesAlg = Aes.Create();
                    // The default AES key size is 256 bits, so 32 bytes are derived.
                    aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
                    // Reading the IV advances the stream, so the CryptoStream that wraps it sees
                    // only the ciphertext.
                    aesAlg.IV = ReadByteArray(msDecrypt);

                    ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
                    using (CryptoStream csDecrypt = new(msDecrypt, decryptor, CryptoStreamMode.Read))
                    using (StreamReader srDecrypt = new(csDecrypt))
                    {
                        return srDecrypt.ReadToEnd();
                    }
                }
            }
        }
        finally
        {
            // The algorithm object is created inside the try and is disposed here on every path,
            // including exceptions.
            aesAlg?.Dispose();
        }

    }

    /// <summary>
    /// Reads an int length prefix through BitConverter, in machine byte order, then exactly that
    /// many bytes. For example, prefix bytes 10 00 00 00 on a little-endian machine give a length
    /// of 16. Each part is taken with a single Read, and a short read is treated as a malformed
    /// array.
    /// </summary>
    private static byte[] ReadByteArray(Stream s)
    {
        byte[] rawLength = new byte[sizeof(int)];
        if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
        {
            throw new SystemException("Stream did not contain properly formatted byte array");
        }

        byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
        if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
        {
            throw new SystemException("Did not read byte array properly");
        }

        return buffer;
    }

    /// <summary>
    /// Bound from configuration. Password may be encrypted or plain text, and a Url starting with
    /// "#" disables the entry.
    /// </summary>
    public class FlowServer
    {
        public string Url { get; set; }

        public string User { get; set; }

        public string Password { get; set; }
    }
}
