/*
 * Fetches a single treasure from the runtime server inside a measurement named
 * "DOWNLOAD_TREASURE". The response stream goes straight into the given local vault under the
 * treasure's Guid. A bus is obtained from the factory function on every call, and the process
 * identity, which may be null, is passed through unchanged.
 */
using System;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Client.Runtime
{
	public class TreasureDownloader : ITreasureDownloader
	{
		private Func<ServerErrorTranslationBus<IRuntimeServer<Guid>>> busFunc;
		private Guid sittingKey;

		public TreasureDownloader(Func<ServerErrorTranslationBus<IRuntimeServer<Guid>>> busFunc, Guid sittingKey)
		{
			this.busFunc = busFunc;
			this.sittingKey = sittingKey;
		}

		public void DownloadTreasure(Guid treasureId, Guid? processIdentity, LocalVault vault)
		{
			RootTimeMeasurement.Measure("DOWNLOAD_TREASURE", measurement =>
			{
				var response = busFunc.Invoke().Call((runtimeServer, measure) =>
					runtimeServer.GetTreasure(this.sittingKey, treasureId, processIdentity, stream => vault.AddTreasure(treasureId, stream), measure), measurement);
			});
		}
	}
}
