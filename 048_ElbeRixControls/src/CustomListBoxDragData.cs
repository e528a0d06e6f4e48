/*
 * Carries a dragged item together with the source control's hash code, which list boxes compare to
 * recognize their own drags.
 */
using System;

namespace ElbeRix.Controls
{
    [Serializable]
    public class CustomListBoxDragData
    {
        public object Data { get; set; }
        public int SourceListBoxHashCode { get; set; }
    }
}
