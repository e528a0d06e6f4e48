/*
 * Supplies the bitmaps that the designer's tree and menus draw, with one static property per icon,
 * each returning an empty 16×16 bitmap.
 */
using System.Drawing;

namespace ElbeRix.Flow.Connector.Rest.ProjectTool
{
    /// <summary>
    /// The designer's tree and menu icons. The art is missing (no resources in the folder), so each is
    /// a blank 16×16 placeholder.
    /// </summary>
    internal static class Icons
    {
        /// <summary>
        /// This is an expression-bodied property, so every read makes a new Bitmap. No two icon
        /// reads share an instance, and each call allocates one that the caller holds.
        /// </summary>
        private static Bitmap Blank => new Bitmap(16, 16);

        /// <summary>
        /// Each icon property reads Blank anew, so reading the same icon twice gives two distinct
        /// bitmaps.
        /// </summary>
        public static Bitmap Folder_16x => Blank;
        public static Bitmap Method_16x => Blank;
        public static Bitmap UMLModel_16x => Blank;
        public static Bitmap Key_16x => Blank;
        public static Bitmap LevelAll_16x => Blank;
        public static Bitmap Parameter_16x => Blank;
        public static Bitmap InputParameter_16x => Blank;
        public static Bitmap OutputParameter_16x => Blank;
        public static Bitmap Correlation_16x => Blank;
        public static Bitmap Enumerator_16x => Blank;
        public static Bitmap OutputGroup_16x => Blank;
        public static Bitmap Output_16x => Blank;
        public static Bitmap Flip_16x => Blank;
        public static Bitmap UMLModelRef_16x => Blank;
        public static Bitmap UMLModelRefArray_16x => Blank;
        public static Bitmap LevelAllArray_16x => Blank;
        public static Bitmap UMLModelArray_16x => Blank;
        public static Bitmap ModelRefUndefined_16x => Blank;
        public static Bitmap LevelAll_16xInherited => Blank;
        public static Bitmap FolderOpen_16x => Blank;
        public static Bitmap FilterFolder_16x => Blank;
        public static Bitmap FilterFolderOpen_16x => Blank;
    }
}
