/*
 * Defines the storage rows for monitored application instances and the helpers that map them to
 * and from the shared monitoring types. Each instance becomes one MonitoredApplicationRecord,
 * whose Content column packs all public property values into one delimited string. It also becomes
 * one MonitoredApplicationContentRecord per property, holding the name, the raw value and, when
 * the value parses as an integer, a numeric copy. PublicPropertySerializer does the packing in
 * sorted column order, and RequestAnalysis turns a listing request plus property descriptions into
 * sort flags and a serializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DataSource.Crud.Impl.MonitoredApplication;
using ElbeRix.Flow.Server.DataSource.Sources;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.MonitoredApplication
{
	/// <summary>
	/// A backup snapshot of both monitoring tables. ReadFromStore fills the two lists and
	/// WriteToStore inserts them, each using a single connection.
	/// </summary>
	public class CrudMonitoredApplicationSourceAsBackupable : ICanBackup
	{

		public List<MonitoredApplicationContentRecord> MonitoredApplicationContentRecords
		{
			get;
			set;
		}


		public List<MonitoredApplicationRecord> MonitoredApplicationRecords
		{
			get;
			set;
		}


		public void ReadFromStore(ICrudStore store)
		{
			using (var conn = store.Connect())
			{
				this.MonitoredApplicationContentRecords = conn.Table<MonitoredApplicationContentRecord>().QueryAll().ToList();
				this.MonitoredApplicationRecords = conn.Table<MonitoredApplicationRecord>().QueryAll().ToList();
			}
		}

		public void WriteToStore(ICrudStore store)
		{
			using (var conn = store.Connect())
			{
				conn.Table<MonitoredApplicationContentRecord>().InsertMany(this.MonitoredApplicationContentRecords);
				conn.Table<MonitoredApplicationRecord>().InsertMany(this.MonitoredApplicationRecords);
			}
		}
	}

	[Table("DBMonitoredApplicationContent")]
	public class MonitoredApplicationContentRecord
	{
		[PrimaryKey]
		public Guid Id
		{
			get;
			set;
		}

		[Indexed]
		public String InstanceIdentifier
		{
			get;
			set;
		}

		[Indexed]
		public String ApplicationIdentifier
		{
			get;
			set;
		}

		[Indexed]
		public String __FieldName
		{
			get;
			set;
		}

		[Indexed]
		public String __FieldValue
		{
			get;
			set;
		}

		[Indexed]
		public int? __NumericFieldValue
		{
			get;
			set;
		}

		/// <summary>
		/// Creates one row per public property, each with a fresh Guid, so calling this twice for
		/// the same instance gives distinct rows. Example: the value "42" gives __NumericFieldValue
		/// 42, while "4.2" or "abc" give null.
		/// </summary>
		public static IReadOnlyCollection<MonitoredApplicationContentRecord> FromDomain(String applicationIdentifier, SharedMonitoringApplicationInstance sma)
		{
			var lst = new List<MonitoredApplicationContentRecord>();
			int v;

			foreach (var kvp in sma.PublicProperties)
			{
				var numeric = Int32.TryParse(kvp.Value, out v);
				lst.Add(new MonitoredApplicationContentRecord()
				{
					Id = Guid.NewGuid(),
					ApplicationIdentifier = applicationIdentifier,
					InstanceIdentifier = sma.InstanceIdenfier,
					__FieldName = kvp.Key,
					__FieldValue = kvp.Value,
					__NumericFieldValue = numeric ? v : null
				});
			}
			return lst;
		}
	}


	[Table("DBMonitoredApplication")]
	public class MonitoredApplicationRecord
	{
		[PrimaryKey]
		public String InstanceIdentifier
		{
			get;
			set;
		}

		[Indexed]
		public String ApplicationIdentifier
		{
			get;
			set;
		}

		[Indexed]
		public DateTime __StartTime
		{
			get;
			set;
		}

		[Indexed]
		public DateTime __EndTime
		{
			get;
			set;
		}

		[Indexed]
		public bool IsEnded
		{
			get;
			set;
		}

		public String Content
		{
			get;
			set;
		}

		/// <summary>
		/// An instance that is still running has no end time. It is stored as 1753-01-01, the
		/// earliest date SQL Server's datetime type accepts, with IsEnded set to false.
		/// </summary>
		public static MonitoredApplicationRecord FromDomain(String applicationIdentifier, SharedMonitoringApplicationInstance sma, PublicPropertySerializer serializer)
		{
			return new MonitoredApplicationRecord()
			{
				InstanceIdentifier = sma.InstanceIdenfier,
				ApplicationIdentifier = applicationIdentifier,
				__StartTime = sma.StartTime,
				__EndTime = sma.EndTimeOrNull ?? SqlMinimiumDate(),
				IsEnded = sma.EndTimeOrNull != null,
				Content = serializer.Serialize(sma.PublicProperties)
			};
		}

		/// <summary>
		/// Reverses FromDomain. Any end time in the year 1753 or earlier, the stored placeholder
		/// included, reads back as null.
		/// </summary>
		public static SharedMonitoringApplicationInstance ToDomain(MonitoredApplicationRecord instance, PublicPropertySerializer serializer)
		{
			return new SharedMonitoringApplicationInstance()
			{
				InstanceIdenfier = instance.InstanceIdentifier,
				StartTime = instance.__StartTime,
				EndTimeOrNull = instance.__EndTime.Year <= 1753 ? null : instance.__EndTime,
				PublicProperties = serializer.Deserialize(instance.Content)
			};
		}

		private static DateTime SqlMinimiumDate()
		{
			return DateTime.Parse("1753-01-01");
		}
	}

	/// <summary>
	/// Packs a property dictionary into one string by writing the values in alphabetical column
	/// order, joined by a separator character. The column list, not the string, carries the names.
	/// </summary>
	public class PublicPropertySerializer
	{
		private const char dictSplitterChar = '\x12';
		private const string dictSplitterString = "\x12";
		private IReadOnlyList<String> SortedPropertyColumns;

		public PublicPropertySerializer(List<string> propertyColumns)
		{
			// Sorts the caller's list in place and keeps that same list, so the caller also sees
			// the new order.
			propertyColumns.Sort();
			this.SortedPropertyColumns = propertyColumns;
		}

		public string Serialize(IReadOnlyDictionary<String, String> dict)
		{
			// The dictionary must have exactly one key per column. If the count is right but a
			// name is not among the columns, the indexer below throws KeyNotFoundException.
			if (dict.Keys.Count() != this.SortedPropertyColumns.Count)
				throw new Exception("Number of columns is incorrect");
			StringBuilder retval = new StringBuilder();

			// Example: columns b and a are sorted to a, b, so {a: "1", b: "2"} becomes "1", the
			// separator, then "2", with no trailing separator.
			for (int i = 0; i < this.SortedPropertyColumns.Count; i++)
			{
				retval.Append(dict[this.SortedPropertyColumns[i].Replace(dictSplitterString, String.Empty)]);
				if (i < this.SortedPropertyColumns.Count - 1)
					retval.Append(dictSplitterString);
			}
			return retval.ToString();
		}

		public Dictionary<string, string> Deserialize(string val)
		{
			// An empty or null string is treated as zero fields when there are no columns; with
			// one column, "" gives one empty value.
			var sp = string.IsNullOrEmpty(val) && this.SortedPropertyColumns.Count == 0 ? new string[] { } : (val ?? String.Empty).Split(new char[] { dictSplitterChar });
			// The number of split pieces must equal the column count. Values are then paired with
			// columns by position in sorted order.
			if (sp.Count() != this.SortedPropertyColumns.Count)
				throw new Exception("Number of columns is incorrect");
			Dictionary<string, string> dict = new Dictionary<string, string>();
			for (int i = 0; i < this.SortedPropertyColumns.Count; i++)
			{
				dict.Add(this.SortedPropertyColumns[i], sp[i]);
			}
			return dict;
		}
	}

	internal class RequestAnalysis
	{
		internal int Count
		{
			get;
			set;
		}
		internal bool IsAscending
		{
			get;
		}
		internal bool IsFiltered
		{
			get;
		}
		internal bool IsOrderedByStartTime
		{
			get;
		}
		internal bool IsOrderedByTime
		{
			get;
		}
		internal String OrderBy
		{
			get;
		}
		internal bool OrderByIsNumeric
		{
			get;
		}
		internal PublicPropertySerializer Serializer
		{
			get;
		}

		/// <summary>
		/// Only the first OrderByFields entry is used. With none, the sort is __startTime
		/// ascending, and any non-empty StringFieldsFilter counts as filtered.
		/// </summary>
		internal RequestAnalysis(SharedMonitoredApplicationInstancesRequest request, IEnumerable<ElbeRix.Flow.Communication.DC.SharedPublicPropertyDescription> properties)
		{
			this.IsFiltered = !String.IsNullOrEmpty(request.StringFieldsFilter);
			var sof = request.OrderByFields.FirstOrDefault();
			this.OrderBy = sof?.Name ?? "__startTime";
			this.IsAscending = sof?.Asc ?? true;
			this.IsOrderedByStartTime = OrderBy.Equals("__startTime", StringComparison.InvariantCultureIgnoreCase);
			this.IsOrderedByTime = IsOrderedByStartTime || OrderBy.Equals("__endTime", StringComparison.InvariantCultureIgnoreCase);

			var pprop = properties.ToList();

			// Time columns are never numeric. Otherwise the sort field is numeric only if a
			// property with that name, matched case-insensitively, has the Numeric value type. An
			// unknown name gives false, because null never equals Numeric.
			this.OrderByIsNumeric = IsOrderedByTime ? false : pprop.FirstOrDefault(itm => itm.VariableName.Equals(this.OrderBy, StringComparison.InvariantCultureIgnoreCase))?.ValueType == ElbeRix.Flow.Communication.DC.SharedValueType.Numeric;
			// Content written with a different property set fails the column-count check in
			// Deserialize or pairs values with the wrong names.
			this.Serializer = new PublicPropertySerializer(pprop.Select(s => s.VariableName).ToList());
		}
	}
}
