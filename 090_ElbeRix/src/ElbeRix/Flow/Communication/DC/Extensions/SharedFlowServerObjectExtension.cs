/*
 * Reports the edit lock on a server object, based only on its current editor name. A null object,
 * or an empty editor name, counts as unlocked. Editor names are compared case-insensitively, using
 * the current culture's rules.
 */
using System;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedFlowServerObjectExtension
    {
        /// <summary>
        /// Returns the editor's name when it differs from currentUser, and null when there is no
        /// editor or when the names match. A null currentUser never matches, so any editor is
        /// returned for it.
        /// </summary>
        public static string LockedByOtherUserOrNull(this SharedFlowServerObject flowServerObject, string currentUser)
        {
            if (string.IsNullOrEmpty(flowServerObject?.CurrentEditor))
                return null;

            if (!flowServerObject.CurrentEditor.Equals(currentUser, StringComparison.CurrentCultureIgnoreCase))
                return flowServerObject.CurrentEditor;
            
            return null;
        }

        public static bool IsLockedByOtherUser(this SharedFlowServerObject flowServerObject, string currentUser)
        {
            return flowServerObject.LockedByOtherUserOrNull(currentUser) != null;
        }

        /// <summary>
        /// An empty currentUser is never treated as the lock holder, even when the object is
        /// locked.
        /// </summary>
        public static bool IsLockedByUser(this SharedFlowServerObject flowServerObject, string currentUser)
        {
            if (string.IsNullOrEmpty(flowServerObject?.CurrentEditor) || string.IsNullOrEmpty(currentUser))
                return false;

            if (flowServerObject.CurrentEditor.Equals(currentUser, StringComparison.CurrentCultureIgnoreCase))
                return true;

            return false;
        }

        public static bool IsLocked(this SharedFlowServerObject flowServerObject)
        {
            return !string.IsNullOrEmpty(flowServerObject?.CurrentEditor);
        }
    }
}
