/*
 * Holds the state of one workflow execution step as a plain data object that can be passed between
 * parts of the program. It carries identities, status, the workflow header, localized texts, user
 * and date details, push-notification settings, optional roles and packed public properties. The
 * full constructor changes two of its inputs: it copies the roles into a new list, and it replaces
 * null public properties with a new PackedContent. The parameterless constructor leaves every
 * property at its default so a deserializer can fill them in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedExecutionInfo
    {
        /// <summary>
        /// Each argument is stored in its matching property. Only rolesOrNull and publicProperties
        /// are transformed, so every other reference argument, including a null one, is stored
        /// exactly as passed.
        /// </summary>
        public SharedExecutionInfo(
            Guid handoverIdentity,
            Guid executionIdentity,
            Guid? executionGroupKey,
            Guid processIdentity,
            SharedExecutionStatus status,
            SharedWorkflowHeader workflowHeader,
            SharedMultilanguageString title,
            SharedMultilanguageString taskName,
            string lastUser,
            string lastUserFullName,
            DateTime creationDate,
            DateTime? pickUpDate,
            string peggedUser,
            bool shouldSendGroupPushNotification,
            SharedMultilanguageString groupPushNotification,
            IEnumerable<string> rolesOrNull,
            PackedContent publicProperties,
            string calculatedProcessIdentity)
        {
            HandoverIdentity = handoverIdentity;
            ExecutionIdentity = executionIdentity;
            ProcessIdentity = processIdentity;
            Status = status;
            WorkflowHeader = workflowHeader;
            Title = title;
            TaskName = taskName;
            LastUser = lastUser;
            LastUserFullName = lastUserFullName;
            CreationDate = creationDate;
            PickUpDate = pickUpDate;
            PeggedUser = peggedUser;
            // ToList copies the sequence into a new List, so later additions to the caller's
            // collection do not reach this object, and a lazy query is evaluated once here. A null
            // argument stays null rather than becoming an empty list, so readers must check for
            // null.
            RolesOrNull = rolesOrNull?.ToList();
            ShouldSendGroupPushNotification = shouldSendGroupPushNotification;
            GroupPushNotification = groupPushNotification;
            ExecutionGroupKey = executionGroupKey;
            // A null argument is replaced by a new PackedContent, so PublicProperties is non-null
            // after this constructor. Objects built with the parameterless constructor get no such
            // default.
            PublicProperties = publicProperties  ?? new PackedContent();
            CalculatedProcessIdentity = calculatedProcessIdentity;
        }
        public Guid HandoverIdentity { get; set; }
        public Guid ExecutionIdentity { get; set; }
        public Guid? ExecutionGroupKey { get; set; }
        public Guid ProcessIdentity { get; set; }
        public string CalculatedProcessIdentity { get; set; }
        public SharedExecutionStatus Status { get; set; }
        public SharedWorkflowHeader WorkflowHeader { get; set; }
        public SharedMultilanguageString Title { get; set; }
        public SharedMultilanguageString TaskName { get; set; }
        public string LastUser { get; set; }
        public string LastUserFullName { get; set; }
        
        public string PeggedUser { get; set; }
        
        public DateTime CreationDate { get; set; }
        
        /// <summary>
        /// Not yet picked up: null.
        /// Else: time of head over.
        /// </summary>
        public DateTime? PickUpDate { get; set; }
        
        public bool ShouldSendGroupPushNotification { get; set; }
        public SharedMultilanguageString GroupPushNotification { get; set; }
        
        public List<string> RolesOrNull { get; set; }
        
        /// <summary>
        /// Contains public properties that have been set in other
        /// steps of this process.
        /// </summary>
        public PackedContent PublicProperties { get; set; }

        /// <summary>
        /// Leaves every property at its type default, including null PublicProperties and
        /// RolesOrNull. A serializer can create the object this way and then set the properties one
        /// by one.
        /// </summary>
        public SharedExecutionInfo() // For deserialization
        {
        }
    }
}
