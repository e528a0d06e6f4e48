/*
 * Combs the stored treasures of one execution. It fetches the vault for the execution and optional
 * process identifier from the storage manager and hands the treasure list to that vault's Comb.
 */
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Extensions;
using ElbeRix.Flow.Engine.Runtime.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime
{
	public class TreasureCleaner : ITreasureCleaner
	{
		private readonly StorageManager _storageManager;

		public TreasureCleaner( StorageManager storageManager )
		{
			_storageManager = storageManager;
		}

		public async Task Comb( Guid executionId, Guid? processId, IEnumerable<Treasure> treasures )
		{
			var vault = await _storageManager.GetVault( executionId, processId );

			await vault.Comb( treasures );
		}
	}
}
