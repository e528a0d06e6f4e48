/*
 * Exposes the rows of an FndPLSQLSelectCommandReader through the ADO.NET DbDataReader interface.
 * One enumerator is taken from the wrapped reader at construction. Read advances it, and every
 * value accessor casts its Current to FndDataRow and converts the requested attribute through
 * ConversionUtilities. Column names, ordinals, count and types come from the reader's Schema, so
 * they can be read before the first Read. Only one result set is offered.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Threading;
using Weltador.Fnd.AccessProvider;
using Weltador.Fnd.AccessProvider.PLSQL;

namespace Weltador.Fnd.Data.ADONetProvider
{
   public class FndAPReader : DbDataReader
   {
      FndPLSQLSelectCommandReader reader;
      /// <summary>
      /// Single cursor shared by Read and every value accessor; IEnumerator does not define Current
      /// before the first Read or after Read returns false.
      /// </summary>
      IEnumerator enumerator;

      internal FndAPReader(FndPLSQLSelectCommandReader reader)
      {
         this.reader = reader;
         enumerator = reader.GetEnumerator();
      }

      private object GetValueFromAttribute(FndAttribute attribute)
      {
         return( ConversionUtilities.GetValueFromAttribute(attribute) );
      }

      #region Public Properties

      public override int RecordsAffected
      {
         get { return 0; }
      }

      public override bool IsClosed
      {
         get { return reader.State == FndPLSQLSelectCommandReaderState.Closed; }
      }

      /// <summary>
      /// True in every reader state except Empty, including Closed.
      /// </summary>
      public override bool HasRows
      {
         get { return reader.State != FndPLSQLSelectCommandReaderState.Empty; }
      }

      #endregion

      #region Public Methods

      public override bool NextResult()
      {
         //
         //  Not supported
         //

         return false;
      }

      public override void Close()
      {
         reader.Close();
      }

      /// <summary>
      /// Returns false once the rows run out; values are converted only when they are requested.
      /// </summary>
      public override bool Read()
      {
         return enumerator.MoveNext();
      }

      public override int Depth
      {
         get { return 0; }
      }

      /// <summary>
      /// Builds a new table on each call with the usual schema columns but fills only the name,
      /// ordinal, data type and a fixed ColumnSize of 4000; the other columns stay DBNull.
      /// </summary>
      public override System.Data.DataTable GetSchemaTable()
      {
         System.Data.DataTable schemaTable = new System.Data.DataTable();
         schemaTable.Locale = System.Threading.Thread.CurrentThread.CurrentCulture;

         
         DataColumnCollection columns = schemaTable.Columns;

         columns.AddRange(new DataColumn[] {
            new DataColumn("ColumnName", typeof(System.String)),
            new DataColumn("ColumnOrdinal", typeof(System.Int32)),
            new DataColumn("ColumnSize", typeof(System.Int32)),
            new DataColumn("NumericPrecision", typeof(System.Int32)),
            new DataColumn("NumericScale", typeof(System.Int32)),
            new DataColumn("DataType", typeof(System.Type)),
            new DataColumn("IsLong", typeof(System.Boolean)),
            new DataColumn("AllowDBNull", typeof(System.Boolean)),
            new DataColumn("IsUnique", typeof(System.Boolean)),
            new DataColumn("IsKey", typeof(System.Boolean)),
            new DataColumn("BaseTableName", typeof(System.String)),
            new DataColumn("BaseColumnName", typeof(System.String)),
            new DataColumn("BaseSchemaName", typeof(System.String))});

         foreach (FndDataColumn schemaCol in reader.Schema)
         {
            DataRow schemaRow;
            schemaRow = schemaTable.NewRow();
            schemaRow["ColumnName"] = schemaCol.Name;
            schemaRow["ColumnOrdinal"] = schemaCol.Ordinal;

            schemaRow["DataType"] = ConversionUtilities.GetTypeFromFndAttributeType(schemaCol.Type);
            schemaRow["ColumnSize"] = 4000;

            schemaTable.Rows.Add(schemaRow);
         }

         return (schemaTable);
      }

      /// <summary>
      /// Delegates to the wrapped reader instead of returning the enumerator field that Read
      /// advances.
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override IEnumerator GetEnumerator()
      {
         return reader.GetEnumerator();
      }

      /// <summary>
      /// Typed getters unbox the converted value directly, so a mismatch throws
      /// InvalidCastException instead of converting; for example, GetInt32 on a value converted to
      /// long fails.
      /// </summary>
      public override int GetInt32(int i)
      {
         return (int)this[i];
      }

      public override object this[string name]
      {
         get
         {
            FndDataRow current = (FndDataRow)enumerator.Current;
            return(GetValueFromAttribute(current[name]));
         }
      }

      public override object this[int i]
      {
         get
         {
            FndDataRow current = (FndDataRow)enumerator.Current;
            return( GetValueFromAttribute( current[i]));
         }
      }

      public override object GetValue(int i)
      {
         FndDataRow current = (FndDataRow)enumerator.Current;
         return (GetValueFromAttribute(current[i]));
      }

      /// <summary>
      /// A field counts as null when its attribute does not exist, holds an invalid value or is
      /// null; checking this first avoids casting such a value in the typed getters.
      /// </summary>
      public override bool IsDBNull(int i)
      {
         FndDataRow current = (FndDataRow)enumerator.Current;
         FndAttribute attr = current[i];

         return (!attr.Existent || attr.IsInvalidValue || attr.IsNull );
      }

      public override long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
      {
         return 0;
      }

      public override byte GetByte(int i)
      {
         return (byte)this[i];
      }

      public override Type GetFieldType(int i)
      {
         // The type comes from the column schema, so no row needs to be current.
         return (ConversionUtilities.GetTypeFromFndAttributeType(reader.Schema[i].Type));
      }

      public override decimal GetDecimal(int i)
      {
         return (decimal)this[i];
      }

      /// <summary>
      /// Fills at most min(values.Length, FieldCount) slots. Example: with 5 columns and an array
      /// of 3, only slots 0 to 2 are written and 3 is returned.
      /// </summary>
      public override int GetValues(object[] values)
      {
         FndDataRow current = (FndDataRow)enumerator.Current;

         if (values == null)
            throw new ArgumentNullException("values");

         int count = Math.Min(values.Length, this.FieldCount);

         for (int i = 0; i < count; i++)
         {
            values[i] = GetValueFromAttribute( current[i]);
         }

         return count;
      }

      public override string GetName(int i)
      {
         return (reader.Schema[i].Name);
      }

      public override int FieldCount
      {
         get { return reader.Schema.Count; }
      }

      public override long GetInt64(int i)
      {
         return (long)this[i];
      }

      public override double GetDouble(int i)
      {
         return (double)this[i];
      }

      public override bool GetBoolean(int i)
      {
         return (bool)this[i];
      }

      public override Guid GetGuid(int i)
      {
         return new Guid();
      }

      public override DateTime GetDateTime(int i)
      {
         object val = this[i];
         return (DateTime)val;
      }

      /// <summary>
      /// Looks the column up by name in Schema, then returns that column's position in the same
      /// collection.
      /// </summary>
      public override int GetOrdinal(string name)
      {
         return (reader.Schema.IndexOf(reader.Schema[name]));
      }

      /// <summary>
      /// Returns the Fnd attribute type's own name, not a .NET type name.
      /// </summary>
      public override string GetDataTypeName(int i)
      {
         return reader.Schema[i].Type.ToString();
      }

      public override float GetFloat(int i)
      {
         return (float)this[i];
      }
      

      public override long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
      {
         return 0;
      }

      public override string GetString(int i)
      {
         return (string)this[i];
      }

      public override char GetChar(int i)
      {
         return (char)this[i];
      }

      public override short GetInt16(int i)
      {
         return (short)this[i];
      }


      #endregion
   }
}
