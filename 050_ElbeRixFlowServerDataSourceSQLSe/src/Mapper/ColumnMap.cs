using System;
using System.Reflection;
using ElbeRix.Flow.Server.DataSource.Crud;

namespace ElbeRix.Flow.Server.DataSource.SQLServerBased.Mapper
{
	/// <summary>
	/// One record property as a table column; the column takes the property's name.
	/// </summary>
	internal class ColumnMap
	{
		public ColumnMap(PropertyInfo property)
		{
			Property = property;
			Name = property.Name;
			IsPK = property.IsDefined(typeof(PrimaryKeyAttribute), true);
			IsAutoInc = property.IsDefined(typeof(AutoIncrementAttribute), true);
			IsIndexed = property.IsDefined(typeof(IndexedAttribute), true);
		}

		public PropertyInfo Property { get; }
		public string Name { get; }
		public bool IsPK { get; }
		public bool IsAutoInc { get; }
		public bool IsIndexed { get; }

		/// <summary>
		/// Nullable value types map to their underlying SQL type; strings that are keys or indexed
		/// get a bounded length, since SQL Server cannot index nvarchar(max).
		/// </summary>
		public string SqlType
		{
			get
			{
				var type = Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType;
				if (type.IsEnum) return "int";
				if (type == typeof(string)) return IsPK || IsIndexed ? "nvarchar(450)" : "nvarchar(max)";
				if (type == typeof(int)) return "int";
				if (type == typeof(long)) return "bigint";
				if (type == typeof(short)) return "smallint";
				if (type == typeof(byte)) return "tinyint";
				if (type == typeof(bool)) return "bit";
				if (type == typeof(decimal)) return "decimal(38,10)";
				if (type == typeof(double)) return "float";
				if (type == typeof(float)) return "real";
				if (type == typeof(DateTime)) return "datetime2";
				if (type == typeof(DateTimeOffset)) return "datetimeoffset";
				if (type == typeof(TimeSpan)) return "time";
				if (type == typeof(Guid)) return "uniqueidentifier";
				if (type == typeof(byte[])) return "varbinary(max)";
				throw new NotSupportedException("No SQL Server column type for " + type.FullName);
			}
		}
	}
}
