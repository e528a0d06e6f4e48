/*
 * Reads and writes table-shaped custom property values stored as text, with ASCII unit separators
 * (char 31) between cells and record separators (char 30) between rows, while still parsing older
 * comma- and newline-delimited text. Parsing goes through ConvertValueStringTo2DArray, which both
 * GetRows and ValueAs2DStrings use. Writing goes through CreateStringFrom2DArray. The Pre630
 * upgrade methods rewrite older text into the separator form in place.
 */
using ElbeRix.Flow.Communication.DC.Administration;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
  public static class SharedCustomPropertyExtensions
  {
    
    private static readonly char RecordSeparator = (char)30;
    private static readonly char UnitSeparator = (char)31;

    public static string[] ColumnArray(this SharedCustomProperty prop)
    {
      if (prop == null)
      {
        return System.Array.Empty<string>();
      }

      return GetUnitsFromRow(prop.Columns);
    }

    /// <summary>
    /// Splits one row into cells on the unit separator when the row contains one, without trimming.
    /// Otherwise it splits on commas and trims each cell, so "a, b" gives ["a","b"].
    /// </summary>
    private static string[] GetUnitsFromRow(string columns)
    {
      if (columns == null)
      {
        return System.Array.Empty<string>();
      }

      if (columns.Contains(UnitSeparator.ToString()))
      {
        return columns.Split(UnitSeparator);
      }

      return columns.Split(',').Select(c => c.Trim()).ToArray();
    }

    public static void SetColumns(this SharedCustomProperty prop, string[] columns)
    {
      prop.Columns = string.Join(UnitSeparator.ToString(), columns);
    }

    public static string[] ColumnList(this SharedCustomUserProperty prop)
    {
      return GetColumns(prop.Value);
    }

    public static string[,] ValueAs2DStrings(this SharedCustomProperty prop)
    {
      return ConvertValueStringTo2DArray(prop.Value);
    }

    public static string[,] ValueAs2DStrings(this SharedCustomUserProperty prop)
    {
      return ConvertValueStringTo2DArray(prop.Value);
    }

    /// <summary>
    /// Returns the trimmed cells of the first row, splitting only on the unit separator, so
    /// comma-delimited text comes back as a single cell.
    /// </summary>
    public static string[] GetColumns(string value)
    {
      var rows = value.Split(RecordSeparator).ToArray();
      if(!rows.Any())
      {
        return System.Array.Empty<string>();
      }

      return rows[0].Split(UnitSeparator).Select(c => c.Trim()).ToArray();
    }

    public static string[,] ConvertValueStringTo2DArray(string value)
    {
      if(value == null)
      {
        return new string[0, 0];
      }

      // When a record separator is present, rows are split on it and empty rows are kept.
      // Otherwise rows are split on newlines, trailing carriage returns are stripped and blank
      // lines are dropped.
      var rows = value.Contains(RecordSeparator.ToString()) ? value.Split(RecordSeparator).ToArray() : value.Split('\n').Select(v => v.Trim('\r')).Where(r => !string.IsNullOrEmpty(r)).ToArray();
      if (!rows.Any())
      {
        return new string[0, 0];
      }

      var headerCols = GetUnitsFromRow(rows[0]).Select(c => c.Trim()).ToArray();
      // The header row fixes the column count. For example, "A,B\nx,y,z\nq" gives a 3x2 table with
      // row 1 [x,y] (z is dropped by Take) and row 2 [q,null], because short rows leave their
      // missing cells null.
      var table = new string[rows.Length, headerCols.Length];

      for (int i = 0; i < headerCols.Length; i++)
      {
        table[0, i] = headerCols[i];
      }

      for (int row = 1; row < rows.Length; row++)
      {
        // if table is out of tbe range do no bring value to the result
        var rowCols = GetUnitsFromRow(rows[row]).Select(c => c.Trim()).Take(headerCols.Length).ToArray();

        for (int i = 0; i < rowCols.Length; i++)
        {
          table[row, i] = rowCols[i];
        }
      }

      return table;
    }

    /// <summary>
    /// Lazily yields each data row, skipping header row 0, as an array as wide as the table. A null
    /// overrideValue falls back to prop.Value.
    /// </summary>
    public static IEnumerable<IEnumerable<string>> GetRows(this SharedCustomProperty prop, string overrideValue)
    {
      var value = overrideValue ?? prop.Value;
      var data = ConvertValueStringTo2DArray(value);
      int rowCount = data.GetLength(0);
      int columnCount = data.GetLength(1);
      for (var row = 1; row < rowCount; row++)
      {
        var result = new List<string>();
        for (var col = 0; col < columnCount; col++)
        {
          result.Add(data[row, col]);
        }

        yield return result.ToArray();
      }
    }

    public static void SetValueFrom2DStrings(this SharedCustomProperty prop, string[,] value)
    {
      prop.Value = CreateStringFrom2DArray(value).ToString();
    }

    public static void SetValueFrom2DStrings(this SharedCustomUserProperty prop, string[,] value)
    {
      prop.Value = CreateStringFrom2DArray(value).ToString();
    }

    /// <summary>
    /// Replaces the separator characters with the text tokens "0x1D" and "0x1E" so a cell value can
    /// be stored without splitting the table; RestoreSafeStoreValue maps the tokens back. Null
    /// stays null.
    /// </summary>
    public static string SafeStoreValue(string value)
    {
      return value?.Replace(UnitSeparator.ToString(), "0x1D")?.Replace(RecordSeparator.ToString(), "0x1E");
    }

    public static string RestoreSafeStoreValue(string value)
    {
      return value?.Replace("0x1D", UnitSeparator.ToString())?.Replace("0x1E",RecordSeparator.ToString());
    }

    public static void UpgradeValuePre630(this SharedCustomUserProperty prop)
    {
      prop.Value = UpgradeValuePre630(prop.Value);
    }

    public static void UpgradeValuePre630(this SharedCustomProperty prop)
    {
      // Commas in Columns are replaced unconditionally, unlike the value, which is converted only
      // under the checks below.
      prop.Columns = prop.Columns.Replace(",", UnitSeparator.ToString());
      prop.Value = UpgradeValuePre630(prop.Value);
    }

    /// <summary>
    /// Converts only values that contain a newline and no record separator. Both "\n\r" and "\r\n"
    /// become record separators and commas become unit separators, so "A,B\r\n1,2" becomes A US B
    /// RS 1 US 2. A lone "\n" is left unchanged.
    /// </summary>
    private static string UpgradeValuePre630(string propValue)
    {
      if (propValue.Contains("\n"))
      {
        if (!propValue.Contains(RecordSeparator.ToString()))
        {
          propValue = propValue.Replace("\n\r", RecordSeparator.ToString());
          propValue = propValue.Replace("\r\n", RecordSeparator.ToString());
          propValue = propValue.Replace(",", UnitSeparator.ToString());
        }
      }
      return propValue;
    }

    /// <summary>
    /// Joins cells with unit separators and rows with record separators, with no trailing
    /// separator, and null cells append nothing. A one-row table therefore has no record separator
    /// and is read back through the newline path, where it is still split on the unit separator.
    /// </summary>
    private static StringBuilder CreateStringFrom2DArray(string[,] value)
    {
      StringBuilder result = new StringBuilder();
      int rows = value.GetLength(0);
      int cols = value.GetLength(1);
      for (var row = 0; row < rows; row++)
      {
        for (var col = 0; col < cols; col++)
        {
          result.Append(value[row, col]);
          if (col != cols - 1)
          {
            result.Append(UnitSeparator);
          }
        }
        if (row != rows - 1)
        {
          result.Append(RecordSeparator);
        }
      }

      return result;
    }
  }
}
