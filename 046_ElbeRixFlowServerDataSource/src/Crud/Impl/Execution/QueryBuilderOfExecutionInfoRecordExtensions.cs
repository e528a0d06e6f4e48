/*
 * Adds the filters, ordering and paging of a monitoring task request to a query over
 * ExecutionInfoRecord rows. Most filter methods return the query unchanged when their part of the
 * request is empty, and otherwise join a new condition to it with And, so they can be chained.
 * Task names and titles live in separate per-language tables linked by HandoverIdentity, so text
 * filters and the TaskName and Application sort keys become In subqueries on those tables.
 * AddOrdering returns an IQueryBuilder rather than a QueryBuilder, so it ends the chain of these
 * extensions.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    internal static class QueryBuilderOfExecutionInfoRecordExtensions
    {
        /// <summary>
        /// With WithFinished set, every status except Finished passes; otherwise only Unknown and
        /// Reserved pass.
        /// </summary>
        public static QueryBuilder<ExecutionInfoRecord> AddStatusFilter(this QueryBuilder<ExecutionInfoRecord> query, SharedMonitoringTasksRequest request) =>
            (request.WithFinished)
            ? query.And(e => e.Status).IsNotEqualTo(SharedExecutionStatus.Finished)
            : query.And(e => e.Status).IsEqualToAny(SharedExecutionStatus.Unknown, SharedExecutionStatus.Reserved);

        /// <summary>
        /// A null or empty assignee filter adds nothing; any other value goes to the overload below
        /// as a case-insensitive exact match.
        /// </summary>
        public static QueryBuilder<ExecutionInfoRecord> AddAssigneeFilter(this QueryBuilder<ExecutionInfoRecord> query, CrudTable<ExecutionInfoRecord> table, SharedMonitoringTasksRequest request) =>
            string.IsNullOrEmpty(request.AssigneeIdentityFilter)
                ? query
                : query.AddAssigneeFilter(table, request.AssigneeIdentityFilter, true);

        public static QueryBuilder<ExecutionInfoRecord> AddAssigneeFilter(this QueryBuilder<ExecutionInfoRecord> query, CrudTable<ExecutionInfoRecord> table, string value, bool exactMatch)
        {
            var val = value;
            // The name test on ReservedBy or PeggedUser, exact and case-insensitive or a Contains
            // match, is bracketed and joined by And with a test that ReservedBy is null or empty;
            // the whole predicate is then added with a single And so its Or terms stay grouped.
            var predicate = exactMatch
                ? (table.When(e => e.ReservedBy).IsEqualTo(val, ComparisonType.IgnoreCase)
                    .Or(e => e.PeggedUser).IsEqualTo(val, ComparisonType.IgnoreCase))
                .And(table.When(e => e.ReservedBy).IsEqualTo(null).Or(e => e.ReservedBy).IsEqualTo(""))
                : (table.When(e => e.ReservedBy).Contains(val)
                    .Or(e => e.PeggedUser).Contains(val))
                .And(table.When(e => e.ReservedBy).IsEqualTo(null).Or(e => e.ReservedBy).IsEqualTo(""));
            return query.And(predicate);
        }

        public static QueryBuilder<ExecutionInfoRecord> AddCalculatedProcessIdFilter(this QueryBuilder<ExecutionInfoRecord> query, SharedMonitoringTasksRequest request) =>
            !string.IsNullOrEmpty(request.CalculatedProcessIdentityFilter)
            ? query.And(e => e.CalculatedProcessIdentity).IsEqualTo(request.CalculatedProcessIdentityFilter, ComparisonType.IgnoreCase)
            : query;

        /// <summary>
        /// A strict filter compares task name and title exactly in the request language and falls
        /// back to an exact match on the assignee; a loose filter uses contains in any language
        /// and a contains assignee match.
        /// </summary>
        public static QueryBuilder<ExecutionInfoRecord> AddStringFieldsFilter(this QueryBuilder<ExecutionInfoRecord> query, CrudTable<ExecutionInfoRecord> table, SharedMonitoringTasksRequest request)
        {
            if (!string.IsNullOrEmpty(request.StringFieldsFilter))
            {
                var filter = request.StringFieldsFilter;
                var languageCode = request.LanguageCode;
                // Both branches keep rows whose HandoverIdentity appears in a matching
                // TaskNameRecord or TitleRecord subquery, or that pass an assignee filter built on
                // a fresh table.BeginQuery(); the three alternatives sit inside one And on the
                // incoming query. Only the strict branch limits names and titles to the request's
                // LanguageCode.
                return request.StrictFilter
                    ? query.And(table.When(e => e.HandoverIdentity).In<TaskNameRecord>(names =>
                            names.When(n => n.Value).IsEqualTo(filter, ComparisonType.IgnoreCase)
                                .And(n => n.LanguageCode).IsEqualTo(languageCode)
                                .Column(n => n.HandoverIdentity))
                        .Or(e => e.HandoverIdentity).In<TitleRecord>(titles =>
                            titles.When(n => n.Value).IsEqualTo(filter, ComparisonType.IgnoreCase)
                                .And(n => n.LanguageCode).IsEqualTo(languageCode)
                                .Column(n => n.HandoverIdentity)))
                        .Or
                        (table.BeginQuery().AddAssigneeFilter(table, filter, true))

                    : query.And(table.When(e => e.HandoverIdentity).In<TaskNameRecord>(names =>
                            names.When(n => n.Value).Contains(filter)
                                .Column(n => n.HandoverIdentity))
                        .Or(e => e.HandoverIdentity).In<TitleRecord>(titles =>
                            titles.When(n => n.Value).Contains(filter)
                                .Column(n => n.HandoverIdentity)))
                        .Or
                        (table.BeginQuery().AddAssigneeFilter(table, filter, false));
            }
            return query;
        }

        /// <summary>
        /// Each key and each value becomes its own Contains test on the PackedPublicProperties
        /// text; for {Color: Red} a row holding Color with another value and Red elsewhere still
        /// passes, so this only narrows the candidates.
        /// </summary>
        public static QueryBuilder<ExecutionInfoRecord> AddPackedPublicPropertiesFieldPreFilter(this QueryBuilder<ExecutionInfoRecord> query, CrudTable<ExecutionInfoRecord> table, Dictionary<string, string> propertyFilter)
        {
            if (propertyFilter == null || !propertyFilter.Any())
            {
                return query;
            }

            foreach (var property in propertyFilter)
            {
                query = query.And(table.When(e => e.PackedPublicProperties).Contains(property.Key));
                query = query.And(table.When(e => e.PackedPublicProperties).Contains(property.Value));
            }

            return query;
        }

        /// <summary>
        /// These two sort keys are not columns of ExecutionInfoRecord and must be sorted through
        /// the name and title tables.
        /// </summary>
        private static bool IsSubqueryOrdered(SharedOrderByField orderByField) =>
            orderByField.Name == "Application" || orderByField.Name == "TaskName";

        public static IQueryBuilder<ExecutionInfoRecord> AddOrdering(this QueryBuilder<ExecutionInfoRecord> query, SharedMonitoringTasksRequest request)
        {
            bool didAddSubqueryOrdering = false;
            int restrictedPageSize = request.PageSize;
            // Offset of the first row on the page: PageNumber 3 with PageSize 20 gives (3 - 1) *
            // 20 = 40.
            int restrictedOffset = (request.PageNumber - 1) * request.PageSize;
            foreach (var fieldToOrderBy in request.OrderByFields)
            {
                if (IsSubqueryOrdered(fieldToOrderBy))
                {
                    // Only the first subquery-ordered field gets the page size and offset; later
                    // ones pass null, which AddSubqueryOrdering turns into a limit of 1,000,000
                    // and offset 0.
                    query = AddSubqueryOrdering(query, request.LanguageCode, fieldToOrderBy, (didAddSubqueryOrdering is false) ? restrictedPageSize : null, (didAddSubqueryOrdering is false) ? restrictedOffset : null);
                    didAddSubqueryOrdering = true;
                }
            }

            // Every field then passes through the column-ordering overload in request order;
            // TaskName and Application hit its default case and add nothing there.
            var orderByBuilder =
                request.OrderByFields.Aggregate(query.BeginOrdering(), AddOrdering);

            // When a subquery already applied the page, the outer query is not paged again;
            // otherwise the ordered outer query is paged here.
            return didAddSubqueryOrdering ? orderByBuilder : orderByBuilder.Page(restrictedPageSize, restrictedOffset);
        }

        private static SortDirection GetSortDirection(SharedOrderByField field) =>
           field.Asc ? SortDirection.Ascending : SortDirection.Descending;

        /// <summary>
        /// Used for WaitingTime and RunTime: a longer wait or run means an earlier CreationDate or
        /// PickUpDate, so ascending duration is descending date.
        /// </summary>
        private static SortDirection ReverseDirection(SortDirection direction) =>
            direction == SortDirection.Descending ? SortDirection.Ascending : SortDirection.Descending;

        /// <summary>
        /// Restricts the query to HandoverIdentity values from the name or title table in the given
        /// language, sorted by Value and cut to the given page; any other field name leaves the
        /// builder unchanged.
        /// </summary>
        private static QueryBuilder<ExecutionInfoRecord> AddSubqueryOrdering(QueryBuilder<ExecutionInfoRecord> builder, string languageCode, SharedOrderByField orderByField, int? limit, int? offset)
        {
            var direction = GetSortDirection(orderByField);
            switch (orderByField.Name)
            {
                case "TaskName":
                    return builder
                        .And(e => e.HandoverIdentity).In<TaskNameRecord>(
                            names => names.When(n => n.LanguageCode).IsEqualTo(languageCode)
                                    .OrderBy(n => n.Value, direction).Column(n => n.HandoverIdentity).Page(limit ?? 1_000_000, offset ?? 0));

                case "Application":
                    return builder
                        .And(e => e.HandoverIdentity).In<TitleRecord>(
                            names => names.When(n => n.LanguageCode).IsEqualTo(languageCode)
                                    .OrderBy(n => n.Value, direction).Column(n => n.HandoverIdentity).Page(limit ?? 1_000_000, offset ?? 0));

                default:
                    return builder;
            }
        }

        /// <summary>
        /// Maps a request field name to ThenBy column sorts; Assignee sorts by ReservedBy and then
        /// PeggedUser, and an unknown name leaves the builder unchanged.
        /// </summary>
        private static OrderByBuilder<ExecutionInfoRecord> AddOrdering(OrderByBuilder<ExecutionInfoRecord> builder, SharedOrderByField orderByField)
        {
            var direction = GetSortDirection(orderByField);
            switch (orderByField.Name)
            {
                case "Assignee":
                    return builder
                        .ThenBy(e => e.ReservedBy, direction)
                        .ThenBy(e => e.PeggedUser, direction);

                case "CalculatedProcessIdentity":
                    return builder.ThenBy(e => e.CalculatedProcessIdentity, direction);

                case "Created":
                    return builder.ThenBy(e => e.CreationDate, direction);

                case "WaitingTime":
                    return builder.ThenBy(e => e.CreationDate, ReverseDirection(direction));

                case "WorkStarted":
                    return builder.ThenBy(e => e.PickUpDate, direction);

                case "RunTime":
                    return builder.ThenBy(e => e.PickUpDate, ReverseDirection(direction));

                case "WorkFinished":
                    return builder.ThenBy(e => e.FinishDate, direction);

                case "Status":
                    return builder.ThenBy(e => e.Status, direction);

                default:
                    return builder;
            }
        }
    }
}
