/*
 * Converts custom property values between a delimited string and a 2D string table, and reads or
 * writes the column header list. The current format separates rows with the ASCII record separator
 * and cells with the unit separator. Readers also accept the older format of newline rows and
 * comma cells, and the UpgradeValuePre630 methods rewrite that format in place. Row 0 of each
 * table holds the column names, and the data rows follow it.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
	public static class SharedCustomPropertyExtensions
	{
		private static char RecordSeparator = '\u001e';
		private static char UnitSeparator = '\u001f';

		public static string[] ColumnArray( this SharedCustomProperty prop )
		{
			return prop == null ? new string[0] : GetUnitsFromRow( prop.Columns );
		}

		private static string[] GetUnitsFromRow( string columns )
		{
			if( columns == null ) return new string[0];

			// Example: "A, B" without a unit separator is read as old comma format and gives
			// ["A","B"] after trimming. Cells split on the unit separator are not trimmed here.
			return
				columns.Contains( UnitSeparator.ToString() ) ?
				columns.Split( UnitSeparator ) :
				columns.Split( ',' ).Select( c => c.Trim() ).ToArray();
		}

		public static void SetColumns( this SharedCustomProperty prop, string[] columns )
		{
			prop.Columns = StringAssistant.Join( UnitSeparator.ToString(), columns );
		}

		public static string[] ColumnList( this SharedCustomUserProperty prop )
		{
			return GetColumns( prop.Value );
		}

		public static string[,] ValueAs2DStrings( this SharedCustomProperty prop )
		{
			return ConvertValueStringTo2DArray( prop.Value );
		}

		public static string[,] ValueAs2DStrings( this SharedCustomUserProperty prop )
		{
			return ConvertValueStringTo2DArray( prop.Value );
		}

		public static string[] GetColumns( string value )
		{
			// Split returns at least one element, so rows[0] always exists for a non-null value.
			var rows = value.Split( RecordSeparator ).ToArray();

			if( rows.Length == 0 ) return new string[0];

			return
				rows[0].Split( UnitSeparator ).
				Select( c => c.Trim() ).
				ToArray();
		}

		public static string[,] ConvertValueStringTo2DArray( string value )
		{
			if( value == null ) return new string[0, 0];

			// In the old format, carriage returns are stripped from each line and empty lines are
			// dropped, so a trailing newline adds no row.
			var rows =
				value.Contains( RecordSeparator.ToString() ) ?
				value.Split( RecordSeparator ).ToArray() :
				value.
					Split( '\n' ).
					Select( v => v.Trim( '\r' ) ).
					Where( r => !string.IsNullOrEmpty( r ) ).
					ToArray();

			if( rows.Length == 0 ) return new string[0, 0];

			var columns = GetUnitsFromRow( rows[0] ).Select( c => c.Trim() ).ToArray();

			// The header fixes the table width. Take cuts longer data rows, and shorter rows leave
			// null cells.
			var result = new string[rows.Length, columns.Length];

			for( int j = 0 ; j < columns.Length ; j++ )
				result[0, j] = columns[j];

			for( int i = 1 ; i < rows.Length ; i++ )
			{
				var row = GetUnitsFromRow( rows[i] ).Select( c => c.Trim() ).Take( columns.Length ).ToArray();
				for( int j = 0 ; j < row.Length ; j++ )
					result[i, j] = row[j];
			}

			return result;
		}

		public static IEnumerable<IEnumerable<string>> GetRows( this SharedCustomProperty prop, string overrideValue )
		{
			string value = overrideValue ?? prop.Value;
			var twoDimArray = ConvertValueStringTo2DArray( value );
			int numRows = twoDimArray.GetLength( 0 );
			int numColumns = twoDimArray.GetLength( 1 );

			// Starts at 1 to skip the header row, so only data rows are yielded.
			for( int i = 1 ; i < numRows ; i++ )
			{
				var row = new List<string>();
				for( int j = 0 ; j < numColumns ; j++ )
				{
					row.Add( twoDimArray[i, j] );
				}
				yield return row.ToArray();
			}
		}

		public static void SetValueFrom2DStrings( this SharedCustomProperty prop, string[,] value )
		{
			prop.Value = CreateStringFrom2DArray( value ).ToString();
		}

		public static void SetValueFrom2DStrings( this SharedCustomUserProperty prop, string[,] value )
		{
			prop.Value = CreateStringFrom2DArray( value ).ToString();
		}

		public static string SafeStoreValue( string value )
		{
			// Replaces each separator with a fixed text marker so the value can sit inside a cell
			// without splitting it. RestoreSafeStoreValue maps the markers back.
			return value?.Replace( UnitSeparator.ToString(), "0x1D" )?.Replace( RecordSeparator.ToString(), "0x1E" );
		}

		public static string RestoreSafeStoreValue( string value )
		{
			return value?.Replace( "0x1D", UnitSeparator.ToString() )?.Replace( "0x1E", RecordSeparator.ToString() );
		}

		public static void UpgradeValuePre630( this SharedCustomUserProperty prop )
		{
			prop.Value = UpgradeValuePre630( prop.Value );
		}

		public static void UpgradeValuePre630( this SharedCustomProperty prop )
		{
			prop.Columns = prop.Columns.Replace( ",", UnitSeparator.ToString() );
			prop.Value = UpgradeValuePre630( prop.Value );
		}

		private static string UpgradeValuePre630( string propValue )
		{
			// Only a value that has newlines and no record separator counts as old format. Both
			// "\n\r" and "\r\n" become row breaks, and commas become cell breaks.
			if( propValue.Contains( "\n" ) && !propValue.Contains( RecordSeparator.ToString() ) )
			{
				propValue = propValue.Replace( "\n\r", RecordSeparator.ToString() );
				propValue = propValue.Replace( "\r\n", RecordSeparator.ToString() );
				propValue = propValue.Replace( ",", UnitSeparator.ToString() );
			}

			return propValue;
		}

		private static StringBuilder CreateStringFrom2DArray( string[,] value )
		{
			var result = new StringBuilder();

			int numRows = value.GetLength( 0 );
			int numColumns = value.GetLength( 1 );

			for( int i = 0 ; i < numRows ; i++ )
			{
				for( int j = 0 ; j < numColumns ; j++ )
				{
					result.Append( value[i, j] );
					// Separators go only between cells and between rows, never after the last one,
					// which matches how ConvertValueStringTo2DArray splits. Example:
					// {{"A","B"},{"1","2"}} becomes A·US·B·RS·1·US·2.
					if( j != numColumns - 1 )
						result.Append( UnitSeparator );
				}

				if( i != numRows - 1 )
					result.Append( RecordSeparator );
			}

			return result;
		}
	}
}
