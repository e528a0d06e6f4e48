/*
 * Keeps monitored application instances in two CRUD tables, one row per instance in the record
 * table and per-field rows in the content table, and answers paged, filtered and sorted instance
 * queries over them. Every Guid entry point first reduces the application identifier to a
 * letters-only short name, which is the key stored in both tables. Writes and deletes go through
 * On, which opens one store connection and hands both tables to a lambda; reads go through From on
 * the record table. GetInstances counts matching records, then RunQuery picks one of four query
 * paths by whether a text filter is set and whether ordering is by time or by a named field.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.Vault;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.MonitoredApplication
{
   public class CrudMonitoredApplicationSource : IMonitoredApplicationSource, ITableDeclarant
   {
      public ICrudStore Store { get; }
      public CrudMonitoredApplicationSource(ICrudStore store) { Store = store; }

      /// <summary>
      /// Both tables are declared here so the store can create them before any On or From call
      /// touches them.
      /// </summary>
      public IEnumerable<TableDeclaration> DeclareTables()
      {
         yield return this.Declare<MonitoredApplicationRecord>();
         yield return this.Declare<MonitoredApplicationContentRecord>();
      }

      public ICrudStore Archive { get; }

      /// <summary>
      /// No archive tables are declared for this source.
      /// </summary>
      public IEnumerable<TableDeclaration> DeclareArchives()
      {
         return new List<TableDeclaration>();
      }

      public void CreateOrUpdateMetadata(
          Guid applicationIdentifier, 
          IEnumerable<SharedPublicPropertyDescription> properties)
      {
      }
      public void Clear(Guid applicationIdentifier)
      {
         var appId = CreateShortName(applicationIdentifier);
         // Both tables are emptied for the application inside one connection, so content rows do
         // not outlive their instance records.
         On((record, content) =>
         {
            record.When(l => l.ApplicationIdentifier).IsEqualTo(appId).Delete();
            content.When(l => l.ApplicationIdentifier).IsEqualTo(appId).Delete();
         });
      }
      public SharedExtendedQueryResponse<SharedMonitoringApplicationInstance> GetInstances(
          SharedMonitoredApplicationInstancesRequest request, 
          IEnumerable<SharedPublicPropertyDescription> properties)
      {
         // The count below is limited to the requested application, like the page queries.
         var analysis = new RequestAnalysis(request, properties);
         // The short name is computed once and shared by both count queries.
         string appId = CreateShortName(request.ApplicationIdentity);

         // number of results:         
         analysis.Count = analysis.IsFiltered ?
                    From((CrudTable<MonitoredApplicationRecord> record) => record
                    .When(l => l.ApplicationIdentifier).IsEqualTo(appId)
                    .And(l => l.Content)
                    .Contains(request.StringFieldsFilter)
                    .Count()) :
                    From((CrudTable<MonitoredApplicationRecord> record) => record
                    .When(l => l.ApplicationIdentifier).IsEqualTo(appId)
                    .Count());

         // Ceiling division, for example Count 45 with PageSize 20 gives 2 full pages plus 1
         // partial, so 3; a PageSize of 0 throws DivideByZeroException here.
         int pgs = analysis.Count / request.PageSize + ((analysis.Count % request.PageSize) > 0 ? 1 : 0);
         // the query:         
         return new SharedExtendedQueryResponse<SharedMonitoringApplicationInstance>()
         {
            QueryResult = RunQuery(request, analysis),
            PageCount = pgs,
            MainCount = analysis.Count,
            TotalCount = analysis.Count
         };
      }
      /// <summary>
      /// The serializer is built from the keys of this instance's own public properties, so it
      /// matches exactly the fields being stored.
      /// </summary>
      public void RegisterOrUpdateInstance(Guid applicationIdentifier, SharedMonitoringApplicationInstance instance)
      {
         RegisterOrUpdateInstance(CreateShortName(applicationIdentifier),
             new PublicPropertySerializer(instance.PublicProperties.Select(itm => itm.Key).ToList()), instance);
      }
      /// <summary>
      /// The identifier is stored as given, so callers must pass an already shortened name for
      /// these rows to match the Guid-based queries and deletes.
      /// </summary>
      public void RegisterOrUpdateInstance(string applicationIdentifier, SharedMonitoringApplicationInstance instance)
      {
         RegisterOrUpdateInstance(applicationIdentifier,
             new PublicPropertySerializer(instance.PublicProperties.Select(itm => itm.Key).ToList()), instance);
      }

      private void RegisterOrUpdateInstance(string appId, PublicPropertySerializer serializer, SharedMonitoringApplicationInstance instance)
      {
         // The record row and its content rows are written through the same connection;
         // InsertOrReplace makes a repeated registration overwrite rather than duplicate.
         On((record, content) =>
         {
            record.InsertOrReplace(
                   MonitoredApplicationRecord.FromDomain(appId, instance, serializer));
            content.InsertOrReplaceMany(
               MonitoredApplicationContentRecord.FromDomain(appId, instance));
         });
      }

      public void RemoveInstance(Guid applicationIdentifier, string instanceIdentifier)
      {
         var appId = CreateShortName(applicationIdentifier);
         On((record, content) =>
         {
            // Both the application and the instance identifier must match, so only that one
            // instance's rows are removed from each table.
            record.When(l => l.ApplicationIdentifier).IsEqualTo(appId).And(l => l.InstanceIdentifier).IsEqualTo(instanceIdentifier).Delete();
            content.When(l => l.ApplicationIdentifier).IsEqualTo(appId).And(l => l.InstanceIdentifier).IsEqualTo(instanceIdentifier).Delete();
         });
      }

      private List<SharedMonitoringApplicationInstance> AllInstancesOrderByTime(
          SharedMonitoredApplicationInstancesRequest request, RequestAnalysis analysis)
      {
         // Time ordering and paging are applied in OrderQueryAndSelect; this method only restricts
         // rows to the application.
         return From((CrudTable<MonitoredApplicationRecord> record) =>
         {
            var filterPart = record.When(l => l.ApplicationIdentifier).IsEqualTo(CreateShortName(request.ApplicationIdentity));
            return OrderQueryAndSelect(filterPart, request, analysis);
         });
      }

      private List<SharedMonitoringApplicationInstance> AllInstancesOrderByArbitary(
         SharedMonitoredApplicationInstancesRequest request, RequestAnalysis analysis)
      {
         string appId = CreateShortName(request.ApplicationIdentity);
         return From((CrudTable<MonitoredApplicationRecord> record) =>
         {
            // Numeric fields are sorted on the numeric column so that, for example, 10 sorts after
            // 9 rather than before it as text would.
            if (analysis.OrderByIsNumeric)
            {
               // The inner query picks the content rows holding the OrderBy field, sorts them, and
               // pages their instance identifiers; the outer query then loads the matching
               // records. Instances without a row for that field never appear in the result.
               var numericQuery = record.When(r => r.ApplicationIdentifier)
                  .IsEqualTo(appId)
                  .And(r => r.InstanceIdentifier)
                  .In((CrudTable<MonitoredApplicationContentRecord> c) => c
                        .When(cr => cr.ApplicationIdentifier)
                        .IsEqualTo(appId)
                        .And(cr => cr.__FieldName)
                        .IsEqualTo(analysis.OrderBy)
                        .OrderBy(cr => cr.__NumericFieldValue, analysis.IsAscending ? SortDirection.Ascending : SortDirection.Descending)
                        .Column(x => x.InstanceIdentifier)
                        .Page(request.PageSize, request.PageSize * (request.PageNumber - 1)));

               // The outer query has no ordering of its own, which is why RunQuery re-sorts this
               // page in memory with OrderInstances.
               return numericQuery.QueryAll().Select(r => MonitoredApplicationRecord.ToDomain(r, analysis.Serializer)).ToList();
            }

            // Same shape as the numeric query, but sorting on the text value column.
            var y = record.When(r => r.ApplicationIdentifier)
                  .IsEqualTo(appId)
                  .And(r => r.InstanceIdentifier)
                  .In((CrudTable<MonitoredApplicationContentRecord> c) => c
                        .When(cr => cr.ApplicationIdentifier)
                        .IsEqualTo(appId)
                        .And(cr => cr.__FieldName)
                        .IsEqualTo(analysis.OrderBy)
                        .OrderBy(cr => cr.__FieldValue, analysis.IsAscending ? SortDirection.Ascending : SortDirection.Descending)
                        .Column(x => x.InstanceIdentifier)
                        .Page(request.PageSize, request.PageSize * (request.PageNumber - 1)));

            return y.QueryAll().Select(r => MonitoredApplicationRecord.ToDomain(r, analysis.Serializer)).ToList();
         });
      }

      private List<SharedMonitoringApplicationInstance> FilteredInstancesOrderByArbitary(
          SharedMonitoredApplicationInstancesRequest request, RequestAnalysis analysis)
      {
         string appId = CreateShortName(request.ApplicationIdentity);
         return From((CrudTable<MonitoredApplicationRecord> record) =>
         {
            if (analysis.OrderByIsNumeric)
            {
               // The innermost query collects distinct instances whose content has any field value
               // containing the filter text; only those instances' OrderBy rows are sorted and
               // paged.
               var numericQuery = record.When(r => r.ApplicationIdentifier)
                  .IsEqualTo(appId)
                  .And(r => r.InstanceIdentifier)
                  .In((CrudTable<MonitoredApplicationContentRecord> c) => c
                        .When(cr => cr.ApplicationIdentifier)
                        .IsEqualTo(appId)
                        .And(cr => cr.__FieldName)
                        .IsEqualTo(analysis.OrderBy)
                        .And(cr => cr.InstanceIdentifier)
                        .In((CrudTable<MonitoredApplicationContentRecord> c2) => c2
                            .When(cr2 => cr2.ApplicationIdentifier)
                            .IsEqualTo(appId)
                            .And(c2r => c2r.__FieldValue)
                            .Contains(request.StringFieldsFilter)
                            .Column(x => x.InstanceIdentifier)
                            .Distinct())
                           .OrderBy(cr => cr.__NumericFieldValue, analysis.IsAscending ? SortDirection.Ascending : SortDirection.Descending)
                           .Column(x => x.InstanceIdentifier)
                           .Page(request.PageSize, request.PageSize * (request.PageNumber - 1)));

               return numericQuery.QueryAll().Select(r => MonitoredApplicationRecord.ToDomain(r, analysis.Serializer)).ToList();
            }

            // Text-sorted variant of the filtered query above.
            var y = record.When(r => r.ApplicationIdentifier)
                  .IsEqualTo(appId)
                  .And(r => r.InstanceIdentifier)
                  .In((CrudTable<MonitoredApplicationContentRecord> c) => c
                        .When(cr => cr.ApplicationIdentifier)
                        .IsEqualTo(appId)
                        .And(cr => cr.__FieldName)
                        .IsEqualTo(analysis.OrderBy)
                        .And(cr => cr.InstanceIdentifier)
                        .In((CrudTable<MonitoredApplicationContentRecord> c2) => c2
                            .When(cr2 => cr2.ApplicationIdentifier)
                            .IsEqualTo(appId)
                            .And(c2r => c2r.__FieldValue)
                            .Contains(request.StringFieldsFilter)
                            .Column(x => x.InstanceIdentifier)
                            .Distinct())
                           .OrderBy(cr => cr.__FieldValue, analysis.IsAscending ? SortDirection.Ascending : SortDirection.Descending)
                           .Column(x => x.InstanceIdentifier)
                           .Page(request.PageSize, request.PageSize * (request.PageNumber - 1)));

            return y.QueryAll().Select(r => MonitoredApplicationRecord.ToDomain(r, analysis.Serializer)).ToList();
         });
      }

      private List<SharedMonitoringApplicationInstance> FilteredInstancesOrderByTime(
         SharedMonitoredApplicationInstancesRequest request, RequestAnalysis analysis)
      {
         return From((CrudTable<MonitoredApplicationRecord> record) =>
         {
            // Here the filter is matched against the record's Content column, the same test the
            // count in GetInstances uses.
            var filterPart = record.When(l => l.ApplicationIdentifier).IsEqualTo(CreateShortName(request.ApplicationIdentity))
                .And(l => l.Content).Contains(request.StringFieldsFilter);
            return OrderQueryAndSelect(filterPart, request, analysis);
         });
      }

      /// <summary>
      /// Restores the requested order after the database has already chosen which instances belong
      /// on the page, reading the OrderBy value from each instance's public properties.
      /// </summary>
      private List<SharedMonitoringApplicationInstance> OrderInstances(
          IReadOnlyCollection<SharedMonitoringApplicationInstance> instances, RequestAnalysis analysis)
      {
         if (analysis.OrderByIsNumeric)
         {
            // Numeric ordering parses each value with int.Parse, so a value that is not an integer
            // string throws instead of being sorted.
            return analysis.IsAscending ?
                instances.OrderBy(x => int.Parse(x.PublicProperties[analysis.OrderBy])).ToList() :
                instances.OrderByDescending(x => int.Parse(x.PublicProperties[analysis.OrderBy])).ToList();
         }
         return analysis.IsAscending ?
               instances.OrderBy(x => x.PublicProperties[analysis.OrderBy]).ToList() :
               instances.OrderByDescending(x => x.PublicProperties[analysis.OrderBy]).ToList();
      }

      private List<SharedMonitoringApplicationInstance> OrderQueryAndSelect(
          QueryBuilder<MonitoredApplicationRecord> filterPart,
          SharedMonitoredApplicationInstancesRequest request, RequestAnalysis analysis)
      {
         // When time ordering is not by start time, end time is used.
         var orderedPart = analysis.IsOrderedByStartTime ?
             filterPart.OrderBy(l => l.__StartTime, analysis.IsAscending ? SortDirection.Ascending : SortDirection.Descending) :
             filterPart.OrderBy(l => l.__EndTime, analysis.IsAscending ? SortDirection.Ascending : SortDirection.Descending);

         // Paging is pushed into the query only when ordering is by time; otherwise every filtered
         // row is returned.
         return (analysis.IsOrderedByTime ?
                orderedPart.QueryAll(request.PageSize, request.PageSize * (request.PageNumber - 1)) :
                orderedPart.QueryAll()).Select(r => MonitoredApplicationRecord.ToDomain(r, analysis.Serializer)).ToList();
      }


      private List<SharedMonitoringApplicationInstance> RunQuery(
          SharedMonitoredApplicationInstancesRequest request, RequestAnalysis analysis)
      {   
         // Filtered requests use text matching; time ordering is sorted and paged in one query,
         // while field ordering is paged in the database and then re-sorted in memory.
         if (analysis.IsFiltered)
         {
            return analysis.IsOrderedByTime ?
                FilteredInstancesOrderByTime(request, analysis) :
                OrderInstances(FilteredInstancesOrderByArbitary(request, analysis), analysis);
         }
         return analysis.IsOrderedByTime ?
                 AllInstancesOrderByTime(request, analysis) :
                 OrderInstances(AllInstancesOrderByArbitary(request, analysis), analysis);

      }

      private string CreateShortName(Guid applicationIdentifier)
      {
         // Only letters of the short Guid text are kept, so digits and any other characters are
         // removed before the value is used as a key.
         return new string(applicationIdentifier.ToShortGuid().Where(c => Char.IsLetter(c)).ToArray());
      }

      private void On(
          Action<CrudTable<MonitoredApplicationRecord>, CrudTable<MonitoredApplicationContentRecord>> action)
      {
         // The connection is disposed when the action returns or throws, so the tables must not be
         // used outside the lambda.
         using (var connection = Store.Connect())
         {
            action.Invoke(connection.Table<MonitoredApplicationRecord>(),
               connection.Table<MonitoredApplicationContentRecord>());
         }
      }


      private T From<T>(
          Func<CrudTable<MonitoredApplicationRecord>, T> func)
      {
         // Reads run against the record table only; content rows are reached through subqueries
         // built on it.
         return Store.From<MonitoredApplicationRecord, T>(func);
      }

   }
}
