/*
 * Convenience extensions over ITreasurer. They save under a fresh Guid, open by Guid, read a whole
 * treasure as text, and reach file paths when the treasurer also implements IDiskTreasurer.
 */
using System;
using System.IO;


namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public static class ITreasurerExtensions
	{

		/// <summary>
		/// Each call saves under a new random Guid, so identical content saved twice becomes two
		/// treasures.
		/// </summary>
		public static Treasure SaveTreasure( this ITreasurer treasurer, Action<System.IO.Stream> writer )
		{
			return treasurer.SaveTreasure( writer, Guid.NewGuid() );
		}

		public static System.IO.Stream OpenTreasure( this ITreasurer treasurer, Guid id )
		{
			return treasurer.OpenTreasure( new Treasure( id ) );
		}

		/// <summary>
		/// Disposing the StreamReader also disposes the opened stream. The text is decoded using
		/// StreamReader's default encoding detection.
		/// </summary>
		public static string OpenTreasureAsString( this ITreasurer treasurer, Guid id )
		{
			using (var reader = new StreamReader( treasurer.OpenTreasure( id ) ))
			{
				return reader.ReadToEnd();
			}
		}

		public static string OpenTreasureAsString( this ITreasurer treasurer, Treasure t )
		{
			using (var reader = new StreamReader( treasurer.OpenTreasure( t ) ))
			{
				return reader.ReadToEnd();
			}
		}

		public static bool IsDiskTreasurer( this ITreasurer treasurer )
		{
			return treasurer is IDiskTreasurer;
		}

		/// <summary>
		/// A plain cast that throws for a treasurer that is not an IDiskTreasurer, so check
		/// IsDiskTreasurer first.
		/// </summary>
		public static IDiskTreasurer AsDiskTreasurer( this ITreasurer treasurer )
		{
			return (IDiskTreasurer)treasurer;
		}

		public static bool CanGetDiskPaths( this ITreasurer treasurer )
		{
			return treasurer.IsDiskTreasurer() && treasurer.AsDiskTreasurer().CanGetPaths();
		}

		/// <summary>
		/// Throws ArgumentException unless the treasurer is a disk treasurer that reports it can
		/// give paths.
		/// </summary>
		public static string GetDiskPath( this ITreasurer treasurer, Treasure treasure, bool createDirectory )
		{
			if ( !treasurer.CanGetDiskPaths() ) throw new ArgumentException( "The given treasurer doesn't support disk path access." );
			
			return treasurer.AsDiskTreasurer().GetPath( treasure, createDirectory );
		}

		public static void DeleteOriginalFile( this ITreasurer treasurer, string path )
		{
            treasurer.DeleteOriginalFile( path );
		}
	}
}
