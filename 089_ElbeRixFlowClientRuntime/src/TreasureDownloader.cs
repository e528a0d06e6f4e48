/*
 * Downloads one treasure from the runtime server and streams its bytes into a local vault, timing
 * the whole call under the DOWNLOAD_TREASURE measurement.
 */
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime
{
	public class TreasureDownloader : ITreasureDownloader
	{
		private readonly Func<ServerErrorTranslationBus<IRuntimeServer<Guid>>> _busFunc;
		private readonly Guid _sittingKey;

		public TreasureDownloader( Func<ServerErrorTranslationBus<IRuntimeServer<Guid>>> busFunc, Guid sittingKey )
		{
			_busFunc = busFunc;
			_sittingKey = sittingKey;
		}

		public async Task DownloadTreasure( Guid treasureId, Guid? processIdentity, LocalVault vault )
		{
			await RootTimeMeasurement.MeasureAsync<Communication.DC.SharedTreasure>( "DOWNLOAD_TREASURE", async measurement =>
			{
				// The bus is requested from the factory on every download rather than kept.
				return await _busFunc().CallAsync<Communication.DC.SharedTreasure>( ( runtimeServer, measure ) =>
				{
					return runtimeServer.GetTreasure( _sittingKey, treasureId, processIdentity, async stream =>
					{
						await vault.WriteTreasureData( treasureId, async writer =>
						{
							// Bytes go straight from the response stream into the vault writer and
							// are flushed before the write callback returns.
							await stream.CopyToAsync( writer );
							await writer.FlushAsync();
						}, true );
					} );
				}, measurement );
			}, null );
		}
	}
}
