/*
 * Holds the packed state of a queue bucket: its process identity, title and icon, a task list and
 * a separate list of completed tasks, a last-modified value and the state of a help request. Each
 * member is a plain get and set pair with no checks, so any field can be left unset.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Runtime.Queue.Packed 
{    
    public class PackedQueueBucket : PackingContainer
    {
        private global::ElbeRix.Framework.Serialization.PackedString processIdentity;
        private global::ElbeRix.Framework.Serialization.PackedString title;
        private global::ElbeRix.Framework.Serialization.PackedString icon;
        private global::ElbeRix.Framework.Serialization.PackedList tasks;
        private global::ElbeRix.Framework.Serialization.PackedList completedTasks;
        /// <summary>
        /// Kept as a packed string, so the last-modified value travels in text form, like the
        /// identity fields.
        /// </summary>
        private global::ElbeRix.Framework.Serialization.PackedString lastModified;
        /// <summary>
        /// The help request is described by three separate fields: a status string, the
        /// HasHelpRequest flag and the response comment. Each is set on its own.
        /// </summary>
        private global::ElbeRix.Framework.Serialization.PackedString helpRequestStatus;
        private global::ElbeRix.Framework.Serialization.PackedBoolean hasHelpRequest;
        private global::ElbeRix.Framework.Serialization.PackedString helpRequestResponseComment;
        
        public global::ElbeRix.Framework.Serialization.PackedString ProcessIdentity 
        {
               get { return processIdentity; }
               set { processIdentity = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString Title 
        {
               get { return title; }
               set { title = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString Icon 
        {
               get { return icon; }
               set { icon = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedList Tasks 
        {
               get { return tasks; }
               set { tasks = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedList CompletedTasks 
        {
               get { return completedTasks; }
               set { completedTasks = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString LastModified 
        {
               get { return lastModified; }
               set { lastModified = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString HelpRequestStatus 
        {
               get { return helpRequestStatus; }
               set { helpRequestStatus = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedBoolean HasHelpRequest 
        {
               get { return hasHelpRequest; }
               set { hasHelpRequest = value; }
        }
    
        public global::ElbeRix.Framework.Serialization.PackedString HelpRequestResponseComment 
        {
               get { return helpRequestResponseComment; }
               set { helpRequestResponseComment = value; }
        }
    }
}
