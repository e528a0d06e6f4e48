/*
 * Gives editor-facing names to images from the Icons class for tables, records, variables, types,
 * scripts, objects, modules and pins; each property reads its Icons member again on every access.
 */
using System.Drawing;

namespace ElbeRix.Flow.Designer.CodeEditor
{
    public static class ScriptEditorIcons
    {
        public static Image TableIcon => Icons.recordset;
        public static Image TableWithOneRowIcon => Icons.recordset_1_row;
        public static Image RecordIcon => Icons.record;
        public static Image VariableIcon => Icons.variable;
        public static Image TypeIcon => Icons.type;
        public static Image FlowScriptIcon => Icons.flowscript;
        public static Image ObjectIcon => Icons.obj;
        public static Image ModuleIcon => Icons.module;
        public static Image PinnedIcon => Icons.pin;
    }
}
