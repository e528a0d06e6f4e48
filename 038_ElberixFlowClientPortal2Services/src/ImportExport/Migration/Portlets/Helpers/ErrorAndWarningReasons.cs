/*
 * Collects the fixed messages reported while migrating portlets, as string constants grouped by
 * portlet type or feature. The top-level constants cover checks common to any portlet, such as a
 * missing title or unique identifier, and each nested class holds the messages for one portlet
 * type or concern. Because they are const, the values are copied into calling assemblies at
 * compile time, so changing one means those assemblies must be rebuilt.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;

public static class ErrorAndWarningReasons
{
  public const string NO_UNIQUE_IDENTIFIER = "Portlet does not have Unique Identifier";
  public const string NO_TITLE = "Portlet does not have Title";
  public const string NO_VALUE_SELECTED = "You have to select value";
  public const string EXECUTE_QUERY = "Please execute your query";
  public const string INVALID_COLUMN_MAPPERS = "Column mappers contains not configured item";
  public const string SET_UNIT = "Unit is not set";
  /// <summary>
  /// Unlike its neighbours, this text labels general migration information rather than one specific
  /// problem.
  /// </summary>
  public const string GENERAL_CONTAINER = "General information about migration process";

  /// <summary>
  /// Charts is not static, unlike the other nested classes, so it can be instantiated, though it
  /// holds only constants.
  /// </summary>
  public class Charts
  {
    public const string EMPTY_CATEGORY_COLUMN = "Category column is empty";
    public const string HEIGHT = "Height not supported";
    public const string BASE_VALUE = "Base value not supported";
    public const string LABEL_FORMATTING = "Label formatting not supported";
    public const string NO_SERIES_CONFIGURED = "No series configured";
  }

  /// <summary>
  /// Warnings for source column types that have no direct counterpart; each text names the type
  /// used instead, DateTime or Text.
  /// </summary>
  public static class ColumnDataType
  {
    public const string DATE = "Date column type mapped to DateTime type";
    public const string TIME = "Time column type mapped to DateTime type";
    public const string TABLE_PROPERTY_LOV = "TablePropertyLov column type mapped to Text type";
    public const string LINK_DISPLAY = "LinkDisplay column type mapped to Text type";
  }

  /// <summary>
  /// Filter messages. NOT_SUPPORTED_OPERATOR spells out seven accepted operators in its text, so
  /// keep that text in step with the operators the migration handles.
  /// </summary>
  public static class Filter
  {
    public const string FILTER_HAS_NO_CONDITIONS = "Filter has no conditions";

    public const string UNGROUPPED_FILTERS_NOT_SUPORTED = "Ungroupped filters not supported";
    /// <summary>
    /// Reported when several groups are found; they are combined into one group rather than
    /// rejected.
    /// </summary>
    public const string SQUASHED_GROUPS = "Multiple groups not yet implemented. They will be merged into one single group";
    public const string NOT_SUPPORTED_OPERATOR = "Filter operator is not supported. Please try one of these: Equals, Not equals, Is greater than, Is less than, Contains, Is empty, Is not empty";
  }

  /// <summary>
  /// Generic tree checks: missing node, parent or title column names, and leftover brace syntax in
  /// the start value.
  /// </summary>
  public static class GenericTree
  {
    public const string SYNTAX_NO_LONGER_NEEDED = "{} syntax is no longer needed in start value";
    public const string NODE_COLUMN_NOT_CONFIGURED = "Node column name not configured";
    public const string PARENT_COLUMN_NOT_CONFIGURED = "Parent column name not configured";
    public const string TITLE_COLUMN_NOT_CONFIGURED = "Title column name not configured";
  }

  /// <summary>
  /// Mime type columns cannot be migrated, and both a data column and a name column are required.
  /// </summary>
  public static class GenericDocumentViewer
  {
    public const string MIME_TYPE_COLUMN_NOT_SUPPORTED = "Mime type column not supported";
    public const string DEFAULT_MIME_TYPE_COLUMN_NOT_SUPPORTED = "Default mime type column not supported";
    public const string NO_DATA_SELECTED = "Data column not configured";
    public const string NO_NAME_SELECTED = "Name column not configured";
  }

  /// <summary>
  /// Gantt and Scheduler each carry one message, stating that the whole portlet type cannot be
  /// migrated.
  /// </summary>
  public static class Gantt
  {
    public const string NO_POSSIBILITY_TO_IMPORT_GANTT_FROM_PORTAL_1 = "Migration of Gantt is not supported.";
  }

  /// <summary>
  /// The HTML portlet's scripts and styles are left for manual migration, and a data source set to
  /// none needs a portlet refresh.
  /// </summary>
  public static class HTML
  {
    public const string MANUAL_MIGRATION_SCRIPT_AND_STYLES = "Scripts and styles need to be migrated manually";
    public const string NONE_DATA_SOURCE = "Datasource set to none. Portlet refreshing is needed";
  }

  /// <summary>
  /// A Kanban portlet needs columns plus identity, status and order sort columns.
  /// </summary>
  public static class Kanban
  {
    public const string NO_COLUMNS = "Kanban portlet has no columns";
    public const string EMPTY_IDENTITY = "Task Identity Column can not be empty";
    public const string EMPTY_STATUS_COLUMN = "Task Status Column can not be empty";
    public const string EMPTY_ORDER_COLUMN = "Task Order Sort Column can not be empty";
  }

  /// <summary>
  /// Covers empty column mappers and record view features that are not yet available after
  /// migration.
  /// </summary>
  public static class RecordView
  {
    public const string NO_COLUMN_MAPPERS = "Column mappers are empty";
    public const string LOV_NOT_SUPPORTED = "List of value not yet implemented";
    public const string GROUPS_NOT_IMPLEMENTED = "Groups not yet implemented";
    public const string UPDATE_WORKFLOW_NOT_IMPLEMENTED = "Update workflow not yet implemented";
    public const string READ_ONLY_NOT_IMPLEMENTED = "'Read Only' mode not yet implemented";
    public const string MULTILINE_TEXT_NOT_IMPLEMENTED = "'Multiline text not yet implemented";
  }

  public static class Scheduler
  {
    public const string NO_POSSIBILITY_TO_IMPORT_SCHEDULER_FROM_PORTAL_1 = "Migration of Scheduler is not supported.";
  }

  /// <summary>
  /// NO_VALUE_SELECTED here has different text from the top-level constant of the same name. Inside
  /// this class the unqualified name means this one, so qualify it when the other is wanted.
  /// </summary>
  public static class Speedometer
  {
    public const string LINE_FOREGROUND_AND_BACKGROUND_THICKNESS_NOT_SUPPORTED = "Line foreground and background thickness not supported";
    public const string LEGEND_NOT_SUPPORTED = "Legend not supported";
    public const string NO_VALUE_SELECTED = "No value selected";
    public const string BACKGROUND_COLOR_RULES_EMPTY_FIELDS = "Background color rules contain empty Fields";
    public const string BACKGROUND_COLOR_RULES_EMPTY_VALUES = "Background color rules contain empty Values";
    public const string TEXT_COLOR_RULES_EMPTY_FIELDS = "Text color rules contain empty Fields";
    public const string TEXT_COLOR_RULES_EMPTY_VALUES = "Text color rules contain empty Values";
  }

  public static class StandardDataSource
  {
    public const string NOT_CONFIGURED_DATA_SOURCE = "Portlet Data Source not configured properly";
  }

  /// <summary>
  /// Table messages, the largest group: color rules, custom buttons, edit operations and flags that
  /// no longer map directly.
  /// </summary>
  public static class Table
  {
    public const string NOT_IMPLEMENTED_EDITABLE_FOR_NEW_ROWS = "'Editable for new rows only' not yet implemented";
    public const string COLOR_RULES_CONTAIN_EMPTY_FIELDS = "Color rules contain empty Fields";
    public const string COLOR_RULES_CONTAIN_EMPTY_VALUES = "Color rules contain empty Values";
    public const string CUSTOM_BUTTONS_EMPTY_DATA_SOURCE = "One or more custom buttons have empty Data Source Column value";
    public const string CUSTOM_BUTTONS_NOT_UNIQUE_WORKFLOWS = "Custom buttons do not use unique workflows";
    public const string CUSTOM_BUTTONS_EMPTY_VALUE = "One or more custom buttons have empty Value property.";
    public const string EDIT_OPERATIONS_NO_SUPPORTED_ACTION = "At least one edit operation must be selected";
    public const string EDIT_OPERATIONS_READ_ONLY_FLAG = "Migrated portlet had 'Read only' flag which is no longer supported. To achieve the same behaviour please remove all edit operations";
    public const string QUICK_ACTION_USER_ACTION_FLAG = "User Action flag not supported from the UI. In case of any issues please unselect current workflow and select it again";
    public const string NOT_IMPLEMENTED_GROUP_BY = "Group by option not yet implemented";
  }
}
