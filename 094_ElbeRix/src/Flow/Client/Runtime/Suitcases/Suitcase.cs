/*
 * Wraps a SharedSuitcase together with the session and the suitcase's storage, which is taken from
 * the storage coordinator once, at construction, by identifier. Contents are optional. SetContents
 * marks the session dirty, while the internal variant skips that so unpacking can restore contents
 * without flagging a change.
 */
using System;

using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{

    public class Suitcase
    {
        private SharedSuitcase suitcase;
        private readonly RuntimeSession session;

        private readonly IPersistentStorage storage;

        public SuitcaseDownloadOperation Renew()
        {
            // Builds the download operation from the session's credentials and client context; the
            // last argument is true only when the client context has a SQLite platform.
            return new SuitcaseDownloadOperation(suitcase, storage, session.SittingKey, session.Server, session.FlowSession.ExternalCredentials, session.FlowSession.FlowClient.ClientContext, session.FlowSession.FlowClient.ClientContext.SQLitePlatform != null);
        }

        internal Suitcase(SharedSuitcase suitcase, SuitcaseStorageCoordinator storageCoordinator, RuntimeSession session)
        {
            this.suitcase = suitcase;
            this.session = session;
            storage = storageCoordinator.GetSuitcaseStorage(suitcase.Identifier);
        }

        public Guid Identifier
        {
            get { return suitcase.Identifier; }
        }

        public string Title
        {
            // Falls back to an empty string when no translation exists for the session's language
            // code.
            get { return suitcase.Title.GetTranslationOrNull(session.LanguageCode) ?? ""; }
        }

        public string IconIdentifier
        {
            get { return suitcase.IconIdentifier; }
        }

        internal SharedSuitcase SharedSuitcase
        {
            get { return suitcase; }
            // Replaced during SuitcaseCollection.Update by the entry with the same identifier, so
            // the storage chosen at construction still matches.
            set { suitcase = value; }
        }

        public SuitcaseContents ContentsOrNull { get; private set; }

        public bool HasContents
        {
            get { return ContentsOrNull != null; }
        }

        public void SetContents(SuitcaseContents contents)
        {
            SetContentsWithoutBecomingDirty(contents);
            session.BecomeDirty();
        }

        internal void SetContentsWithoutBecomingDirty(SuitcaseContents contents)
        {
            ContentsOrNull = contents;
        }
    }
}
