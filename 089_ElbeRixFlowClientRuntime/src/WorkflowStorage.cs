/*
 * Stores each workflow's text as a UTF-8 entry in persistent storage, keyed by the short-guid form
 * of its version identifier.
 */
using ElbeRix.Framework;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Runtime
{
	public class WorkflowStorage
	{
		private readonly IPersistentStorage storage;

		public WorkflowStorage( IPersistentStorage storage )
		{
			this.storage = storage;
		}

		public bool ContainsWorkflow( Guid version )
		{
			return storage.ContainsEntry( version.ToShortGuid() );
		}

		public ValueTask AddWorkflow( Guid version, string data )
		{
			return storage.WriteEntry( version.ToShortGuid(), async stream =>
			{
				using( var writer = new StreamWriter( stream, Encoding.UTF8 ) )
				{
					await writer.WriteAsync( data );
					await writer.FlushAsync();
				}
			} );
		}

		public async ValueTask<string> GetWorkflow( Guid version )
		{
			// A missing version throws ProgrammerSanityException rather than returning null.
			if( !ContainsWorkflow( version ) )
				throw new ProgrammerSanityException( "The workflow version does not exist." );

			using var stream = await storage.ReadEntry( version.ToShortGuid() );
			using var reader = new StreamReader( stream, Encoding.UTF8 );

			// An unreadable or empty stream is treated as an error too, so an entry written from
			// an empty string also throws here.
			if( !stream.CanRead || stream.Length == 0 )
				throw new ProgrammerSanityException( "The workflow data is corrupt." );

			return await reader.ReadToEndAsync();
		}
	}
}
