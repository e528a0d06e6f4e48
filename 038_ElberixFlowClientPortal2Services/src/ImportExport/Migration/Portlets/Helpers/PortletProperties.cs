/*
 * Gathers the string keys and fixed values used for migrated portlet configuration, grouped by
 * portlet type and by shared data source and base settings. The nested classes hold only
 * constants, so they are reached by type name, for example PortletProperties.Table.Crud.canUpdate.
 * Several constants in different groups carry the same string, so they name the same key wherever
 * they are looked up. Case matters whenever keys are compared with ==, as the list getters in
 * JsonOperations do.
 */
namespace Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers
{
    public class PortletProperties
    {
        /// <summary>
        /// Keys for table portlets. TablePortletType equals the "Table" type the migration logger
        /// uses for its general notes.
        /// </summary>
        public class Table
        {
            public const string TablePortletType = "Table";

            /// <summary>
            /// Same string as HtmlTable.PAGE_SIZE and HtmlPortlet.PAGE_SIZE, so all three name one
            /// key.
            /// </summary>
            public const string pageSize = "pageSize";
            /// <summary>
            /// Same value as CustomButtons.customButtons, so both constants name the same property.
            /// </summary>
            public const string flowConfigurations = "flowConfigurations";
            public const string multiSelect = "multiSelect";
            /// <summary>
            /// Same value as BaseProperties.editableForNewRowsOnly.
            /// </summary>
            public const string editableForNewRowsOnly = "editableForNewRowsOnly";
            public const string READ_ONLY = "readOnly";


            /// <summary>
            /// colorRulesBackground is lower camel case while the rule fields are Pascal case. Each
            /// key must be used exactly as written.
            /// </summary>
            public static class ColorRules
            {
                public const string colorRulesBackground = "colorRulesBackground";
                public const string colour = "Colour";
                public const string secondValue = "SecondValue";
                public const string firstValue = "FirstValue";
                public const string func = "Func";
            }

            /// <summary>
            /// Crud, QuickAction and CustomButtons each define "Id" and "IsMachineWorkflow" with
            /// identical strings.
            /// </summary>
            public static class Crud
            {
                public const string ID = "Id";
                public const string crudWorkflow = "crudWorkflow";
                public const string canUpdate = "CanUpdate";
                public const string canCreate = "CanCreate";
                public const string canDelete = "CanDelete";
                public const string isMachineWorkflow = "IsMachineWorkflow";
                /// <summary>
                /// Named INPUT_TABLE but holds "RootElementName", the same as
                /// QuickAction.INPUT_TABLE; CustomButtons.INPUT_TABLE holds a different string.
                /// </summary>
                public const string INPUT_TABLE = "RootElementName";
            }

            public static class CustomButtons
            {
                /// <summary>
                /// Holds "DatasetName", unlike the "RootElementName" that Crud and QuickAction use
                /// under the same constant name.
                /// </summary>
                public const string INPUT_TABLE = "DatasetName";

                public const string customButtons = "flowConfigurations";
                public const string alwaysEnabled = "AlwaysEnabled";
                public const string leftValue = "LeftValue";
                public const string customFlow = "CustomFlow";
                public const string isMachineWorkflow = "IsMachineWorkflow";
                public const string id = "Id";
                public const string displayName = "DisplayName";
                public const string rightValue = "RightValue";
                public const string func = "Func";

                /// <summary>
                /// Holds the same seven strings as Kanban.Operators, here under lower camel case
                /// constant names.
                /// </summary>
                public static class Operators
                {
                    public const string equals = "Equals";
                    public const string isGreaterThan = "IsGreaterThan";
                    public const string isLessThan = "IsLessThan";
                    public const string contains = "Contains";
                    public const string notEquals = "NotEquals";
                    public const string isEmpty = "IsEmpty";
                    public const string isNotEmpty = "IsNotEmpty";
                }
            }

            /// <summary>
            /// The grouping and sorting keys mix lower camel case (groupBy, sortable) with Pascal
            /// case (DefaultOrderBy), so each must be looked up exactly as written.
            /// </summary>
            public static class DefaultPresentation
            {
                public static class Group
                {
                    public const string groupBy = "groupBy";
                    public const string groupable = "groupable";
                }

                public static class Sort
                {
                    public const string defaultOrderByDirection = "DefaultOrderByDirection";
                    public const string defaultOrderBy = "DefaultOrderBy";
                    public const string sortable = "sortable";
                }
            }

            /// <summary>
            /// dblClickWorkflow is lower camel case while the keys after it are Pascal case, as in
            /// Crud.
            /// </summary>
            public static class QuickAction
            {
                public const string dblClickWorkflow = "dblClickWorkflow";
                public const string isMachineWorkflow = "IsMachineWorkflow";
                public const string name = "Name";
                public const string id = "Id";
                public const string INPUT_TABLE = "RootElementName";
            }
        }

        public class RecordView
        {
            /// <summary>
            /// Equals the "RecordView" type the migration logger uses for its general notes.
            /// </summary>
            public const string PORTLET_TYPE = "RecordView";

            /// <summary>
            /// These strings repeat Filter's MAPPERS, EDITOR and DISPLAY_NAME. DATABASE_COLUMN
            /// equals StandardDataSource.Columns.databaseColumn.
            /// </summary>
            public const string MAPPERS = "mappers";
            public const string DATABASE_COLUMN = "DatabaseColumn";
            public const string EDITOR = "Editor";
            public const string DISPLAY_NAME = "DisplayName";
            public const string IS_EDITABLE = "IsEditable";
            /// <summary>
            /// The constant is GROUP_NAME but its value is "Group", which equals Filter.GROUP, not
            /// Filter.GROUP_NAME.
            /// </summary>
            public const string GROUP_NAME = "Group";
            public const string MULTILINE = "IsMultiline";
        }

        /// <summary>
        /// The value "Text" also equals StandardDataSource.Columns.DataType.TEXT, though that
        /// constant names a column data type.
        /// </summary>
        public class Text
        {
            public const string PORTLET_TYPE = "Text";
        }

        public class Speedometer
        {
            public const string PORTLET_TYPE = "Speedometer";
        }

        /// <summary>
        /// Keys for filter portlets. groupHeaders and GroupName exist alongside a separate Group
        /// key.
        /// </summary>
        public class Filter
        {
            public const string PORTLET_TYPE = "Filter";
            public const string GROUP_HEADERS = "groupHeaders";
            public const string GROUP_NAME = "GroupName";

            public const string GROUP = "Group";
            public const string MAPPERS = "mappers";
            public const string EDITOR = "Editor";

            public const string DISPLAY_NAME = "DisplayName";
            /// <summary>
            /// Named PRECISION but holds lower-case "length", which differs only in case from
            /// StandardDataSource.Columns.length ("Length").
            /// </summary>
            public const string PRECISION = "length";
            public const string LOV = "Lov";
            /// <summary>
            /// Holds "DatabaseColumn", the same key as RecordView.DATABASE_COLUMN.
            /// </summary>
            public const string FILTER_PARAMETER = "DatabaseColumn";
            public const string OPERATOR = "Operator";
            public const string VALUE = "Value";
        }


        /// <summary>
        /// Has no portlet type constant; the "Charts" type string appears only in the migration
        /// logger.
        /// </summary>
        public class Charts
        {
            public const string DISPLAY_NAME = "DisplayName";
            public const string CATEGORY = "Category";
            public const string FIELD = "Field";
            public const string SERIES_DEFINITIONS = "SeriesDefinitions";
            public const string CHART_MODEL = "ChartModel";
            /// <summary>
            /// PIE_TYPE, LINE_TYPE and Column_TYPE hold Pascal-case chart names, while PIE, LINE
            /// and COLUMN hold separate lower-case values.
            /// </summary>
            public const string PIE_TYPE = "PieChart";
            public const string LINE_TYPE = "LineChart";
            public const string Column_TYPE = "ColumnChart";
            public const string TYPE = "Type";
            public const string LINE = "line";
            public const string COLUMN = "column";
            public const string PIE = "pie";
            public const string SERIER_COLOR = "SerieColour";
        }

        /// <summary>
        /// Keeps its own copy of the operator strings, equal to those in
        /// Table.CustomButtons.Operators.
        /// </summary>
        public class Kanban
        {
            public const string PORTLET_TYPE = "Kanban";

            public static class Operators
            {
                public const string EQUALS = "Equals";
                public const string IS_GREATER_THAN = "IsGreaterThan";
                public const string IS_LESS_THAN = "IsLessThan";
                public const string CONTAINS = "Contains";
                public const string NOT_EQUALS = "NotEquals";
                public const string IS_EMPTY = "IsEmpty";
                public const string IS_NOT_EMPTY = "IsNotEmpty";
            }
        }

        /// <summary>
        /// Keys for KPI portlets, including the OutputMode value set and the speedometer range.
        /// </summary>
        public class Kpi
        {
            public const string MAIN_DATA = "MainData";
            public const string DESCRIPTION = "Description";
            public const string UNIT = "Unit";
            public const string TREND = "Trend";
            /// <summary>
            /// Named BOTTOM_DATA_FIELD but the key string is "Priority".
            /// </summary>
            public const string BOTTOM_DATA_FIELD = "Priority";
            public const string COLOR_BACKGROUND = "ColorBackground";
            public const string COLOR_TEXT = "ColorText";
            public const string COLORS = "colours";
            public const string COLOR = "Colour";
            public const string FIRST_VALUE = "FirstValue";
            public const string SECOND_VALUE = "SecondValue";
            /// <summary>
            /// The key is "OutputMode"; KPI_DEFAULT_TYPE and KPI_PROCESS_TYPE are the two values
            /// defined for it.
            /// </summary>
            public const string TYPE = "OutputMode";
            public const string KPI_DEFAULT_TYPE = "default";
            public const string KPI_PROCESS_TYPE = "process";
            /// <summary>
            /// MIN and Max name the keys "SpeedometerMin" and "SpeedometerMax".
            /// </summary>
            public const string MIN = "SpeedometerMin";
            public const string Max = "SpeedometerMax";

            /// <summary>
            /// These colour keys are Pascal case except DEFAULT_COLOR, whose value "defaultColor"
            /// starts in lower case.
            /// </summary>
            public const string DEFAULT_BACKGROUND_COLOR = "DefaultBackgroundColor";
            public const string DEFAULT_TEXT_COLOR = "DefaultTextColor";
            public const string DEFAULT_DESCRIPTION_COLOR = "DefaultDescriptionColor";
            public const string DEFAULT_COLOR = "defaultColor";
            public const string HEADER_TEXT_COLOR = "HeaderTextColor";
        }

        public class GenericTree
        {
            public const string PORTLET_TYPE = "GenericTree";
            /// <summary>
            /// DISPLAY_TYPE_MODE_NODE holds "Node" while NODE holds "node"; the two differ only by
            /// case.
            /// </summary>
            public const string DISPLAY_TYPE_MODE_NODE = "Node";
            public const string NODE = "node";
            public const string PARENT_NODE = "parentNode";
            public const string START_NODE_VALUE = "startNodeValue";
            public const string TITLE = "title";
            public const string HAS_CHILDREN = "hasChildren";
            public const string DISPLAY_TYPE = "displayType";
        }


        /// <summary>
        /// MIME_TYPE_COLUMN and DEFAULT_MIME_TYPE are the settings the migration logger reports as
        /// not supported for this type.
        /// </summary>
        public class GenericDocumentViewer
        {
            public const string PORTLET_TYPE = "GenericDocumentViewer";
            public const string DATA_COLUMN_NAME = "dataColumnName";
            public const string MIME_TYPE_COLUMN = "mimeTypeColumnName";
            public const string FILE_NAME_COLUMN = "fileNameColumn";
            public const string DEFAULT_MIME_TYPE = "defaultMimeType";
        }

        /// <summary>
        /// HtmlTable and HtmlPortlet share the same three keys and differ only in PORTLET_TYPE.
        /// </summary>
        public class HtmlTable
        {
            public const string PORTLET_TYPE = "HtmlTable";
            public const string HTML_FIELDS = "htmlFields";
            public const string HTML_HEADER = "htmlHeader";
            public const string PAGE_SIZE = "pageSize";
        }

        public class HtmlPortlet
        {
            public const string PORTLET_TYPE = "HtmlPortlet";
            public const string HTML_FIELDS = "htmlFields";
            public const string HTML_HEADER = "htmlHeader";
            public const string PAGE_SIZE = "pageSize";
        }

        public class Inbox
        {
            public const string PORTLET_TYPE = "Inbox";
            public const string INBOX_ID = "inboxId";
        }

        /// <summary>
        /// Keys of the standard data source: column mapper fields, the data type values a column
        /// can take, and two workflow options.
        /// </summary>
        public class StandardDataSource
        {
            /// <summary>
            /// mappers and databaseColumn repeat strings used by RecordView and Filter.
            /// </summary>
            public static class Columns
            {
                public const string mappers = "mappers";
                public const string code = "Code";
                public const string columnName = "ColumnName";
                public const string databaseColumn = "DatabaseColumn";
                public const string isEditable = "IsEditable";
                public const string length = "Length";
                public const string width = "Width";
                public const string editor = "Editor";
                public const string isHidden = "IsHidden";

                /// <summary>
                /// Values rather than keys. "Lov" equals Filter.LOV, and "Text" equals
                /// Text.PORTLET_TYPE.
                /// </summary>
                public static class DataType
                {
                    public const string LOV = "Lov";
                    public const string date = "Date";
                    public const string time = "Time";
                    public const string dateTime = "DateTime";
                    public const string tablePropertyLov = "TablePropertyLov";
                    public const string TEXT = "Text";
                    public const string linkDisplay = "LinkDisplay";
                    public const string checkbox = "Checkbox";
                    public const string NUMERIC = "Numeric";
                    public const string DECIMAL = "Decimal";
                }
            }

            public static class Workflow
            {
                public const string useIndividualCache = "useIndividualCache";
                public const string useGlobalVariables = "useGlobalVariables";
            }
        }

        /// <summary>
        /// Settings common to portlet types. editableForNewRowsOnly repeats Table's key of the same
        /// name.
        /// </summary>
        public class BaseProperties
        {
            public const string editableForNewRowsOnly = "editableForNewRowsOnly";
            public const string refreshable = "refreshable";
            public const string refreshTime = "refreshTime";
            public const string isTitleEnabled = "isTitleEnabled";
            public const string exportable = "exportable";

            /// <summary>
            /// Holds only the Event group.
            /// </summary>
            public class Listener
            {
                /// <summary>
                /// Near-identical names such as onRowSelected and onRowSelection are distinct
                /// strings and must not be swapped.
                /// </summary>
                public static class Event
                {
                    public const string ON_ROW_SELECTED = "onRowSelected";
                    public const string ON_ROW_SELECTION = "onRowSelection";
                    public const string ON_REFRESH = "onRefresh";
                    public const string ON_FILTER = "onFilter";
                    public const string ON_GENERIC_TREE_NODE_SELECTED = "onGenericTreeNodeSelected";
                    public const string ON_TREE_NODE_SELECTION = "onTreeNodeSelection";
                }
            }
        }
    }
}
