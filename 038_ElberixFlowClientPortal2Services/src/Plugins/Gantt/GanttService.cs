/*
 * Builds Gantt chart data from four data-source results: tasks, dependencies, assignments and
 * resources. Every value is read by the column names held in the GanttCommand's data-source
 * settings. Get first converts dependencies, assignments and resources into DTO collections. It
 * then makes a task DTO from each task row, attaching that task's assigned resource ids and a
 * joined predecessor string, and gathers only the resources some kept task uses. A second pass
 * clears any parent id that does not match a kept task. SetUpDateSearch is a separate step that
 * edits the command's search list, adding a date-range predicate built by the base class.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Gantt;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Plugins.Gantt.Model;
using Elberix.Flow.Client.Portal2.Services.Plugins.VisualPlanning;
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Dto.Plugins.Common;
using Elberix.Flow.Client.Portal2.Dto.VisualPlanning;
using System.Globalization;

namespace Elberix.Flow.Client.Portal2.Services.Plugins.Gantt
{
    public class GanttService : DatePreSearchWithinRangeService, IGanttService
    {
        /// <summary>
        /// Used only by CreateTaskDto to log why a task row was dropped.
        /// </summary>
        private ILog Logger { get; }

        public GanttService(ILog logger)
        {
            Logger = logger;
        }

        public GanttData Get(
            DataSourceExecutionResultDto tasks,
            DataSourceExecutionResultDto dependencies,
            DataSourceExecutionResultDto assignments,
            DataSourceExecutionResultDto resources,
            GanttCommand command)
        {
            // A null dependencies, resources or assignments result gives an empty collection, so a
            // chart can be built from tasks alone.
            var dependenciesDtos = CreateDependencyDtos(dependencies, command.DependenciesDataSource);
            var resourcesDtos = CreateResourceDtos(resources, command.ResourcesDataSource);
            var assignmentsDtos = CreateAssignmentDtos(assignments, command.AssignmentsDataSource);
            // This is keyed by resource id, so a resource shared by several tasks is returned
            // once.
            var usedResources = new Dictionary<string, ResourceDto>();
            var ganttTasksDtos = new List<GanttTasksDto>();
            // Holds the ids of kept tasks only, so the second loop can tell whether a parent
            // exists. A task with no id contributes "".
            var taskIds = new SortedSet<string>();

            var titleNativeType = GetTitleNativeType(command?.TasksDataSource?.TaskTitleColumnName, tasks?.Headers);
            foreach (var row in tasks.Rows)
            {
                var taskDto = CreateTaskDto(command.TasksDataSource, row, titleNativeType);
                if (taskDto != null)
                {
                    var currentTaskId = GetTaskIdFromRow(taskDto.TaskData, command.TasksDataSource);
                    taskIds.Add(currentTaskId);
                    // A task that names itself as parent, or has an empty parent, is treated as a
                    // top-level task.
                    if (currentTaskId == taskDto.GanttTaskParentId || string.IsNullOrEmpty(taskDto.GanttTaskParentId))
                    {
                        taskDto.GanttTaskParentId = null;
                    }
                    taskDto.ResourceIds = assignmentsDtos.Where(x => x.TaskId == currentTaskId)
                        .Select(x => x.ResourceId).Distinct().ToList();
                    // Each predecessor is its id with the mapped type appended, joined by commas.
                    // For example, dependencies T1→T3 of type "1" and T2→T3 of type "SS" give T3
                    // the string "T1FS,T2SS".
                    taskDto.Predecessors = string.Join(",", dependenciesDtos.Where(x => x.SuccessorId == currentTaskId)
                            .Select(x => x.PredecessorId + x.Type)
                            .Distinct()
                            .ToList());
                    ganttTasksDtos.Add(taskDto);

                    // Resources are matched by the dictionary key, which is the resource id from
                    // CreateResourceDtos.
                    resourcesDtos.Where(x => taskDto.ResourceIds.Contains(x.Key))
                                .Select(x => x.Value).ToList()
                                .ForEach(r => usedResources[r.Id] = r);
                }
            }

            // This runs only after every row has been read, because a child row may come before
            // its parent row. A parent dropped by CreateTaskDto also ends up here, making its
            // children top-level.
            foreach (var task in ganttTasksDtos)
            {
                if (task.GanttTaskParentId != null && !taskIds.Contains(task.GanttTaskParentId))
                {
                    task.GanttTaskParentId = null;
                }
            }

            return new GanttData
            {
                tasks = ganttTasksDtos,
                resources = usedResources.Values.ToList()
            };
        }

        private string GetTaskIdFromRow(RowDto taskData, GanttTasksDataSource tasksDataSource)
        {
            // A missing or null id cell becomes "".
            taskData.TryGetValue(tasksDataSource.TaskIdColumnName, out var idObject);
            var toReturn = idObject?.ToString();
            return toReturn ?? "";
        }

        /// <summary>
        /// Reads each field only when its column name is set and the cell is neither null nor
        /// DBNull; otherwise the field is null. Rows without an id are left out. Resource ids must
        /// be unique, because Dictionary.Add throws on a repeated key.
        /// </summary>
        public Dictionary<string, ResourceDto> CreateResourceDtos(
            DataSourceExecutionResultDto resources,
            ResourcesDataSource resourcesDataSource)
        {
            var resourcesDtos = new Dictionary<string, ResourceDto>();
            if (resources == null)
            {
                return resourcesDtos;
            }
            foreach (var row in resources.Rows)
            {
                var resourcesDto = new GanttResourceDto();
                var resourceId = resourcesDataSource.ResourceIdColumnName;
                resourcesDto.Id = !string.IsNullOrEmpty(resourceId) && row[resourceId] != null && row[resourceId] != DBNull.Value ? row[resourceId].ToString() : null;
                var resourceTitle = resourcesDataSource.ResourceTitleColumnName;
                resourcesDto.Title = !string.IsNullOrEmpty(resourceTitle) && row[resourceTitle] != null && row[resourceTitle] != DBNull.Value ? row[resourceTitle].ToString() : null;
                var resourceGroup = resourcesDataSource.ResourceGroupColumnName;
                resourcesDto.Group = !string.IsNullOrEmpty(resourceGroup) && row[resourceGroup] != null && row[resourceGroup] != DBNull.Value ? row[resourceGroup].ToString() : null;
                if (resourcesDto.Id != null)
                {
                    resourcesDtos.Add(resourcesDto.Id, resourcesDto);
                }
            }
            return resourcesDtos;
        }

        /// <summary>
        /// Every row is kept, even one lacking a task or resource id. Such a row simply never
        /// matches a task in Get.
        /// </summary>
        public List<AssignmentDto> CreateAssignmentDtos(
            DataSourceExecutionResultDto assignments,
            AssignmentsDataSource assignmentsDataSource)
        {
            var toReturn = new List<AssignmentDto>();
            if (assignments == null)
            {
                return toReturn;
            }
            foreach (var row in assignments.Rows)
            {
                var assignmentDto = new GanttAssigmentDto();
                var assignmentIdColumn = assignmentsDataSource.AssignmentIdColumnName;
                assignmentDto.Id = !string.IsNullOrEmpty(assignmentIdColumn) && row[assignmentIdColumn] != null && row[assignmentIdColumn] != DBNull.Value ? row[assignmentIdColumn].ToString() : null;
                var resourceIdColumn = assignmentsDataSource.ResourceIdColumnName;
                assignmentDto.ResourceId = !string.IsNullOrEmpty(resourceIdColumn) && row[resourceIdColumn] != null && row[resourceIdColumn] != DBNull.Value ? row[resourceIdColumn].ToString() : null;
                var taskIdColumn = assignmentsDataSource.TaskIdColumnName;
                assignmentDto.TaskId = !string.IsNullOrEmpty(taskIdColumn) && row[taskIdColumn] != null && row[taskIdColumn] != DBNull.Value ? row[taskIdColumn].ToString() : null;
                var supplyConsumptionColumn = assignmentsDataSource.SupplyConsumptionColumnName;
                // A missing or non-numeric consumption value leaves the parse result at 0. For
                // example, "abc" gives 0. Parsing uses the current culture.
                decimal.TryParse(!string.IsNullOrEmpty(supplyConsumptionColumn) && row[supplyConsumptionColumn] != null && row[supplyConsumptionColumn] != DBNull.Value ? row[supplyConsumptionColumn].ToString() : null, out var supplyConsumption);
                assignmentDto.SupplyConsumption = supplyConsumption;
                toReturn.Add(assignmentDto);
            }
            return toReturn;
        }

        /// <summary>
        /// Every row is kept. Ids are read with the same null and DBNull rule as resources, and the
        /// type goes through MapType.
        /// </summary>
        public List<DependencyDto> CreateDependencyDtos(
            DataSourceExecutionResultDto dependencies,
            DependenciesDataSource dependenciesDataSource)
        {
            var toReturn = new List<DependencyDto>();
            if (dependencies == null)
            {
                return toReturn;
            }
            foreach (var row in dependencies.Rows)
            {
                var dependencyDto = new GanttDependencyDto();
                var dependencyIdColumn = dependenciesDataSource.DependencyIdColumnName;
                dependencyDto.Id = !string.IsNullOrEmpty(dependencyIdColumn) && row[dependencyIdColumn] != null && row[dependencyIdColumn] != DBNull.Value ? row[dependencyIdColumn].ToString() : null;
                var typeColumn = dependenciesDataSource.TypeColumnName;
                var predecessorIdColumn = dependenciesDataSource.PredecessorIdColumnName;
                dependencyDto.PredecessorId = !string.IsNullOrEmpty(predecessorIdColumn) && row[predecessorIdColumn] != null && row[predecessorIdColumn] != DBNull.Value ? row[predecessorIdColumn].ToString() : null;
                var successorIdColumn = dependenciesDataSource.SuccessorIdColumnName;
                dependencyDto.SuccessorId = !string.IsNullOrEmpty(successorIdColumn) && row[successorIdColumn] != null && row[successorIdColumn] != DBNull.Value ? row[successorIdColumn].ToString() : null;
                var type = !string.IsNullOrEmpty(typeColumn) && row[typeColumn] != null && row[typeColumn] != DBNull.Value ? row[typeColumn].ToString() : null;
                dependencyDto.Type = MapType(type);
                toReturn.Add(dependencyDto);
            }
            return toReturn;
        }

        /// <summary>
        /// The row is changed in place: the title, start and end cells are overwritten. TaskData
        /// refers to the same row, so callers see the converted values. Returns null when start or
        /// end is missing, parses to DateTime.MinValue, or fails to parse. A parse failure throws,
        /// is caught below, and is logged.
        /// </summary>
        public GanttTasksDto CreateTaskDto(
            GanttTasksDataSource taskDataSource,
            RowDto row, 
            string titleNativeType = "string")
        {
            try
            {
                var ganttDataItemDto = new GanttTasksDto()
                {
                    Expanded = true,
                    TaskData = row
                };

                var taskTitleColumnName = taskDataSource.TaskTitleColumnName;
                if (IsColumnValid(taskTitleColumnName, row))
                {
                    var taskTitle = ParseRowColumnToString(taskTitleColumnName, row);
                    if (taskTitle != null)
                    {
                        // titleNativeType comes lowercased from GetTitleNativeType, so any header
                        // type containing "date" matches, as does a cell that already holds a
                        // DateTime.
                        if (titleNativeType.Contains("date") || row[taskTitleColumnName] is DateTime)
                        {
                            DateTime.TryParse(taskTitle, out var parsedDateTimeTaskTitle);
                            // If the text fails to parse, TryParse leaves MinValue, so the
                            // original title text is kept.
                            taskTitle = parsedDateTimeTaskTitle != DateTime.MinValue ? parsedDateTimeTaskTitle.ToString(DateTypeFormats.UNIVERSAL_ZULU) : taskTitle;
                        }
                    }
                    row[taskTitleColumnName] = taskTitle;
                }

                // The row has already had its title rewritten by this point, even if the task is
                // dropped here.
                if (!IsColumnValid(taskDataSource.TaskStartColumnName, row) || !IsColumnValid(taskDataSource.TaskEndColumnName, row))
                {
                    return null;
                }

                // AdjustToUniversal converts a value carrying an offset to UTC. For example, 10:00
                // at +02:00 becomes 08:00.
                var startDatetime = DateTime.Parse(ParseRowColumnToString(taskDataSource.TaskStartColumnName, row), null, DateTimeStyles.AdjustToUniversal);
                row[taskDataSource.TaskStartColumnName] = startDatetime;

                var endDatetime = DateTime.Parse(ParseRowColumnToString(taskDataSource.TaskEndColumnName, row), null, DateTimeStyles.AdjustToUniversal);
                row[taskDataSource.TaskEndColumnName] = endDatetime;

                // Only a value that parses to exactly MinValue reaches this check; unparsable text
                // has already thrown.
                if (startDatetime == DateTime.MinValue || endDatetime == DateTime.MinValue)
                {
                    return null;
                }

                if (IsColumnValid(taskDataSource.TaskParentIdColumnName, row))
                {
                    var taskParentId = ParseRowColumnToString(taskDataSource.TaskParentIdColumnName, row);
                    ganttDataItemDto.GanttTaskParentId = taskParentId;
                }
                return ganttDataItemDto;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.Message);
                return null;
            }            
        }

        /// <summary>
        /// Accepts either the two-letter code or the digits 0 to 3. For example, "2" and "SF" both
        /// give "SF". Any other value, including null, falls back to "FS".
        /// </summary>
        public string MapType(string type)
        {
            switch (type)
            {
                case "FF":
                case "0":
                    return "FF";
                case "FS":
                case "1":
                    return "FS";
                case "SF":
                case "2":
                    return "SF";
                case "SS":
                case "3":
                    return "SS";
                default:
                    return "FS";
            }
        }

        public void SetUpDateSearch(GanttCommand command)
        {
            // Search is made non-null even when no date predicate is added, so later code can rely
            // on it.
            command.Search = command.Search ?? new List<SearchPredicateDto>();
            if (command.TasksDataSource == null || command.TaskPreSearch == null || command.TaskPreSearch.Count == 0)
            {
                return;
            }
            var taskStartColumn = command.TasksDataSource.TaskStartColumnName;
            var taskEndColumn = command.TasksDataSource.TaskEndColumnName;

            // The pre-search entries are matched by key against the task start and end column
            // names. If either is missing, its value is null and fails to parse.
            var taskStart = command.TaskPreSearch.FirstOrDefault(preSearch => preSearch.Key == taskStartColumn)?.Value;
            var taskEnd = command.TaskPreSearch.FirstOrDefault(preSearch => preSearch.Key == taskEndColumn)?.Value;

            DateTime.TryParse(taskStart, out DateTime from);
            DateTime.TryParse(taskEnd, out DateTime to);

            // Both bounds must parse. A single bound adds nothing.
            if (from != DateTime.MinValue && to != DateTime.MinValue)
            {
                var predicate = PrepareTasksPreSearch(taskStartColumn, taskEndColumn, from, to);
                // Inserting at index 0 puts the date range ahead of any predicates already on the
                // command.
                command.Search.Insert(0, predicate);
            }
        }


        /// <summary>
        /// Returns the lowercased native type of the header whose column code equals the title
        /// column, or "string" when there is no such column or header.
        /// </summary>
        private string GetTitleNativeType(string taskTitleColumnName, List<HeaderDto> headers)
        {
            var titleNativeType = "string";
            if (string.IsNullOrWhiteSpace(taskTitleColumnName) || headers.Count == 0)
            {
                return titleNativeType;
            }

            var header = headers.FirstOrDefault(header => header.ColumnCode == taskTitleColumnName);
            return header?.NativeType?.ToLower() ?? titleNativeType;
        }

        private string ParseRowColumnToString(string columnName, RowDto row)
        {
            return row[columnName]?.ToString();
        }

        private bool IsColumnValid(string columnName, RowDto row)
        {
            // ContainsKey is checked before the indexer, so an absent column counts as invalid
            // rather than being read.
            return !string.IsNullOrEmpty(columnName)
                    && row.ContainsKey(columnName)
                    && row[columnName] != null
                    && row[columnName] != DBNull.Value;
        }
    }
}
