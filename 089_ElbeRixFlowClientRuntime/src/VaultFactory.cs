/*
 * Caches one LocalVault per identity. MakeOrGet returns the cached vault or creates one from the
 * storage that the caller's function gives. The Forget methods drop cache entries, so the next
 * MakeOrGet builds a fresh vault.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime
{
	internal class VaultFactory
	{
		private readonly ISerializer serializer;
		private readonly Dictionary<Guid, LocalVault> existing = new Dictionary<Guid, LocalVault>();

		public VaultFactory( ISerializer serializer )
		{
			this.serializer = serializer;
		}

		public void ForgetAllExcept( IEnumerable<Guid> except )
		{
			// Keys are snapshotted with ToArray because Forget removes entries from the dictionary
			// being walked.
			foreach( var key in existing.Keys.ToArray() )
			{
				if( !except.Contains( key ) )
					Forget( key );
			}
		}

		public void Forget( Guid identity )
		{
			if( existing.ContainsKey( identity ) )
				existing.Remove( identity );
		}

		public async ValueTask<LocalVault> MakeOrGet( Guid identity, Func<Guid, IPersistentStorage> storageFunc )
		{
			if( existing.TryGetValue( identity, out var result ) )
				return result;

			var store = storageFunc( identity );
			var vault = await LocalVault.Create( store, serializer );

			return existing[identity] = vault;
		}
	}
}
