/*
 * Wraps one shared suitcase record with its storage, its optional unpacked contents and an
 * updating flag, and hands out download operations that renew it. The storage is fetched once, for
 * the record's identifier, when the object is built. SuitcaseCollection later swaps in fresh
 * records with the same identifier through SharedSuitcase, so contents and storage survive an
 * update. SetContents assigns and then saves the whole owning collection, while
 * SetContentsWithoutBecomingDirty only assigns.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Strings;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
	public class Suitcase
	{
		private SharedSuitcase suitcase;
		private readonly SuitcaseCollection collection;
		private readonly IPersistentStorage storage;

		internal Suitcase( SharedSuitcase suitcase, SuitcaseStorageCoordinator storageCoordinator, SuitcaseCollection collection )
		{
			this.suitcase = suitcase;
			this.collection = collection;

			storage = storageCoordinator.GetSuitcaseStorage( suitcase.Identifier );
		}

		public SuitcaseDownloadOperation Renew( 
			Guid sittingKey, 
			ISuitcaseRuntimeServer<Guid> server, 
			Translations translations, 
			IEnumerable<SharedExternalCredential> externalCredentials,
			Func<IEnumerable<SharedConnectorAuthenticationInfo>> connectorAuthInfos,
			Action<string> removeAuthInfo,
			IPackingKit packingKit,
			bool allowSqlite,
			string accessToken )
		{
			// SetUpdatingStatus is passed as a callback so the download operation can raise and
			// clear IsUpdating on this object.
			return new SuitcaseDownloadOperation( suitcase, storage, sittingKey, server, translations, externalCredentials, connectorAuthInfos, removeAuthInfo, packingKit, allowSqlite, accessToken, SetUpdatingStatus );
		}

		public SuitcaseDownloadOperation Renew( RuntimeSession runtimeSession )
		{
			// Takes every argument from the session. Connector infos are wrapped in a lambda, so
			// the list is read when the operation asks for it. SQLite is allowed only when the
			// client context has a SQLite platform. The access token is null when Get yields no
			// value.
			return Renew( runtimeSession.SittingKey, runtimeSession.Server, runtimeSession.FlowSession.Translations, runtimeSession.FlowSession.ExternalCredentials, () => runtimeSession.FlowSession.SharedSession.ConnectorAuthenticationInfos, ( name ) => runtimeSession.FlowSession.RemoveAuthentication( name ), runtimeSession.FlowSession.FlowClient.ClientContext, runtimeSession.FlowSession.FlowClient.ClientContext.SQLitePlatform != null, runtimeSession.Get().Match( v => v.AccessToken, () => null ) );
		}

		private void SetUpdatingStatus( bool status )
		{
			IsUpdating = status;
		}

		public bool IsUpdating { get; private set; }
		public Guid Identifier => suitcase.Identifier;

		public string Title( string languageCode )
		{
			return suitcase.Title.GetTranslationOrNull( languageCode ) ?? string.Empty;
		}

		public string IconIdentifier => suitcase.IconIdentifier;

		internal SharedSuitcase SharedSuitcase
		{
			get => suitcase;
			set => suitcase = value;
		}

		public SuitcaseContents ContentsOrNull { get; private set; }

		public bool HasContents => ContentsOrNull != null;

		public async ValueTask SetContents( SuitcaseContents contents )
		{
			SetContentsWithoutBecomingDirty( contents );
			await collection.Save();
		}

		/// <summary>
		/// Used while unpacking a saved collection, where saving again would only rewrite what was
		/// just read.
		/// </summary>
		internal void SetContentsWithoutBecomingDirty( SuitcaseContents contents )
		{
			ContentsOrNull = contents;
		}
	}
}
