/*
 * Downloads one suitcase into local storage. The server is first asked to pack a suitcase
 * instance, given the credentials and the connector authentication entries that match this
 * suitcase. On success, each inventory file not yet stored is fetched into a temporary entry and
 * renamed to its short Guid, while progress, failure, cancellation and completion are reported to
 * an optional delegate. Cancellation is checked after each file and again before completion, and
 * entries outside the new inventory are deleted only after a finished download. Download returns
 * null on cancellation or a server-reported failure, and throws on exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Util;
using ElbeRix.Framework.Storage;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
    public class SuitcaseDownloadOperation
    {
        SharedSuitcase suitcase;
        IPersistentStorage storage;

        private readonly ISuitcaseRuntimeServer<Guid> server;
        /// <summary>
        /// Volatile, so reads through TotalFileCount and CurrentFileIndex from another thread see
        /// the latest written value.
        /// </summary>
        private volatile int totalFileCount;
        private volatile int currentFileIndex;
        private readonly Guid sittingKey;
        /// <summary>
        /// One scratch entry name shared by every file: each file is written under it and renamed
        /// only after a complete, successful transfer, so a final name never refers to partial
        /// data.
        /// </summary>
        private const string TEMP_FILE_NAME = "temp";
        private readonly SharedExternalCredential[] credentials;
        private readonly IPackingKit packingKit;
        private readonly bool allowSQLiteTables;
        private readonly Translations translations;
        private readonly string _accessToken;
        private readonly Action<bool> _setUpdatingStatus;
        private readonly Func<IEnumerable<SharedConnectorAuthenticationInfo>> _connectorAuthInfos;
        private readonly Action<string> _removeAuthInfo;

        internal SuitcaseDownloadOperation(SharedSuitcase suitcase, 
            IPersistentStorage storage, 
            Guid sittingKey, 
            ISuitcaseRuntimeServer<Guid> server,
            Translations translations,
            IEnumerable<SharedExternalCredential> credentials,
            Func<IEnumerable<SharedConnectorAuthenticationInfo>> connectorAuthInfos,
            Action<string> removeAuthInfo,
            IPackingKit packingKit,
            bool allowSQLiteTables,
            string accessToken,
            Action<bool> setUpdatingStatus)
        {
            this.storage = storage;
            this.sittingKey = sittingKey;
            this.suitcase = suitcase;
            this.server = server;
            this.translations = translations;
            // Copied to an array once, so every request made by this operation sends the same
            // credentials.
            this.credentials = credentials.ToArray();
            this.packingKit = packingKit;
            this.allowSQLiteTables = allowSQLiteTables;
            _accessToken = accessToken;
            _setUpdatingStatus = setUpdatingStatus;
            _connectorAuthInfos = connectorAuthInfos;
            _removeAuthInfo = removeAuthInfo;
        }

        /// <summary>
        /// Returns the identifier of the suitcase being downloaded.
        /// </summary>
        public Guid SuitcaseIdentifier { get { return suitcase.Identifier; } }

        /// <summary>
        /// Returns the total file count to download.
        /// </summary>
        public int TotalFileCount { get { return totalFileCount; } }
        
        /// <summary>
        /// Zero-based inventory position of the last file handled, counting files that were already
        /// stored.
        /// </summary>
        public int CurrentFileIndex { get { return currentFileIndex; } }

        public SharedSuitcase Suitcase { get { return suitcase; } }

        /// <summary>
        /// If a suitcase already exists it may fill it with new content depending on the settings.
        /// </summary>
        public async Task<SuitcaseContents> Download(ISuitcaseDownloadDelegate downloadDelegateOrNull, TimeMeasurement timeMeasurement, DateTime? previousDate)
        {
            try
            {
                // The finally block clears the status on every exit, including cancellation,
                // failure returns and thrown exceptions.
                _setUpdatingStatus(true);

                return await DownloadSuitCase(downloadDelegateOrNull, previousDate);
            }
            finally
            {
                _setUpdatingStatus(false);
            }
        }

        private async Task<SuitcaseContents> DownloadSuitCase(ISuitcaseDownloadDelegate downloadDelegateOrNull, DateTime? previousDate)
        {
            FlowServerResponse<SharedSuitcaseInstance> response;
            try
            {
                // Select is lazy, so each matching authentication entry has its refresh token
                // cleared on the delegate's objects as the sequence is enumerated.
                response = await server.PackSuitcaseAsync(sittingKey, suitcase.Identifier, credentials,
                    GetConnectorInfoForSuitcase().Select(c =>
                    {
                        //null out the refresh token - no need to send it with every request.
                        c.Refresh = null;
                        return c;
                    }),
                    allowSQLiteTables,
                    _accessToken);
            }
            catch (TransportException tex)
            {
                downloadDelegateOrNull.Do(x => x.DownloadFailed(new FlowClientFailure
                {
                    Reason = FlowClientFailureReason.TimeOut,
                    DetailText = tex.Message
                }));
                throw;
            }
            catch (Exception ex)
            {
                downloadDelegateOrNull.Do(x => x.DownloadFailed(new FlowServerFailure
                {
                    Reason = FlowServerFailureReason.ServerUnavailable,
                    DetailText = ex.Message
                }));
                throw;
            }

            if (response.IsSuccess)
            {
                var instance = response.Result;

                this.totalFileCount = instance.Inventory.Count;
                downloadDelegateOrNull.Do(x => x.DownloadStarted(instance.Inventory.Count));

                int index = 0;
                foreach (Guid i in instance.Inventory)
                {
                    // Files already present are kept, so a repeated download fetches only what is
                    // missing.
                    if (!storage.ContainsEntry(i.ToShortGuid()))
                    {
                        var result = await TryDownloadOne(i, instance.SuitcaseIdentifier, instance.InstanceIdentifier);
                        // A captured failure is reported and then thrown, which ends the download
                        // with the remaining files unfetched.
                        if (result.TryGetValue(out var exception))
                        {
                            downloadDelegateOrNull.Do(x => x.DownloadFailed(new FlowServerFailure
                            {
                                Reason = FlowServerFailureReason.ServerUnavailable,
                                DetailText = exception.Message
                            }));
                            throw exception;
                        }
                    }

                    currentFileIndex = index;

                    // Checked only after a file is handled, so a transfer in progress finishes
                    // before the flag takes effect.
                    if (CancellationRequested)
                    {
                        downloadDelegateOrNull.DownloadCancelled(previousDate);
                        return null;
                    }
                    else
                    {
                        // Reports the current index, then advances it: a three-file inventory
                        // reports 0, 1 and 2.
                        downloadDelegateOrNull.Do(x => x.DownloadPartiallyCompleted(index++));
                    }
                }

                SuitcaseContents contents = new SuitcaseContents(suitcase, instance, storage, packingKit);

                // This second check catches a cancellation requested after the last file, before
                // completion is reported.
                if (CancellationRequested)
                {
                    downloadDelegateOrNull.DownloadCancelled(previousDate);
                    return null;
                }
                else
                {
                    downloadDelegateOrNull.Do(x => x.DownloadFinished(contents.FillDate));
                }

                // Runs only after a finished download, never on cancellation or failure; with an
                // empty inventory, every stored entry is deleted.
                await DeleteUnreferencedEntries(instance, storage);

                return contents;
            }
            else
            {
                // When credentials are reported invalid, the offending authentication is removed
                // through the callback before the failure is passed on.
                if (response.IsFailure && 
                                        response.Failure.Reason == FlowServerFailureReason.InvalidExternalCredentials)
                    response.Failure.RemoveInvalidAuth(_removeAuthInfo);

                downloadDelegateOrNull.Do(x => x.DownloadFailed(response.Failure));
                return null;
            }
        }
        private IEnumerable<SharedConnectorAuthenticationInfo> GetConnectorInfoForSuitcase()
        {
            // An authentication entry is sent only if its connector instance name equals, by
            // ordinal comparison, a name in the suitcase's authentication definitions; the
            // delegate is invoked on each enumeration.
            return _connectorAuthInfos().Where(c => suitcase.AuthenticationDefinitions.Any(s => s.ConnectorInstanceName.Equals(c.ConnectorInstanceName)));
        }

        static async ValueTask DeleteUnreferencedEntries(SharedSuitcaseInstance latestInstance, IPersistentStorage storage)
        {
            string[] newEntryNames = latestInstance.Inventory.Select(g => g.ToShortGuid()).ToArray();
            // Entries are copied to an array first, so the storage listing is not enumerated while
            // it changes; a leftover temp entry is outside the inventory and is deleted as well.
            await storage.Entries.Where(e => !newEntryNames.Contains(e)).ToArray().ForEachAsync(async s => await storage.DeleteEntry(s));
        }

        /// <summary>
        /// Flags this download download as cancelled, the download will stop at this next available opportunity.
        /// </summary>
        public void CancelDownload() { CancellationRequested = true; }

        /// <summary>
        /// Read only between files and after the loop, so setting it never interrupts a transfer in
        /// progress.
        /// </summary>
        public bool CancellationRequested { get; private set; }

        /// <summary>
        /// Attemps to download one file and returns whether an exception was thrown and what the exception was.  
        /// </summary>
        /// <remarks>This is used to prevent potential infinite loops between subsequent exceptions that can occur during downloading.</remarks>
        private async Task<IMaybe<Exception>> TryDownloadOne(Guid identity, Guid suitcaseIdentifier, Guid suitcaseInstanceIdentifier)
        {
            try
            {
                // Clears any temp entry left by an earlier failed transfer before this file is
                // written.
                await storage.DeleteEntry(TEMP_FILE_NAME);
                var response = await server.GetSuitcaseTreasure(sittingKey, suitcaseIdentifier, suitcaseInstanceIdentifier, identity, async stream =>
                {
                    await storage.WriteEntry(TEMP_FILE_NAME, async s =>
                    {
                        await stream.CopyToAsync(s);
                    });
                });

                // A failure response becomes a translated user-message exception, and the catch
                // turns it into the returned value.
                if (response.IsFailure)
                {
                    throw response.Failure.ToUserMessageException(translations);
                }

                await storage.RenameEntry(TEMP_FILE_NAME, identity.ToShortGuid());

                return (Actually.No<Exception>());
            }
            catch (Exception ex)
            {
                return ex.ToSome();
            }
        }
    }
}
