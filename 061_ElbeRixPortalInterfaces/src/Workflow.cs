/*
 * Describes a workflow in the interfaces namespace by id, name, root element, output variable and
 * a free-text type.
 */
using System;

namespace ElbeRix.Portal.Interfaces
{
    public class Workflow
    {
        public Guid Id
        {
            get;
            set;
        }

        public string RootElementName
        {
            get;
            set;
        }

        public string OutputVariable
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string WorkflowType
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Gives display names for kinds of workflow. These are mutable static fields rather than
    /// constants, so they cannot serve as switch case labels. A string compared with them must
    /// match the exact text, spaces and case included, such as "Drop task" rather than "DropTask".
    /// </summary>
    public static class WorkflowType
    {
        public static string DoubleClick = "Double click";
        public static string Custom = "Custom";
        public static string Crud = "CRUD";
        public static string DataSource = "Datasource";
        public static string Application = "Application";
        public static string DropTask = "Drop task";
        public static string DeleteTask = "Delete task";
        public static string DropMarker = "Drop marker";
        public static string CreateNewMarker = "Create new marker";
        public static string CreateTask = "Create task";
        public static string CreateDependency = "Create dependency";
        public static string DeleteDependency = "Delete dependency";
        public static string OverlayDataSource = "Overlay DataSource";
    }
}
