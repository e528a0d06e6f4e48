/*
 * Carries one workflow execution's state as a plain data contract: handover, execution, group and
 * process identities, status, workflow header, titles, user and timing details, push-notification
 * settings, roles and packed public properties. The full constructor copies each argument into a
 * settable property, with two exceptions: it copies the roles sequence into a new list, and it
 * replaces a null property bag with an empty PackedContent. The parameterless constructor is
 * marked for deserialization. It leaves every property at its default and applies neither rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Coding;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedExecutionInfo {
        public SharedExecutionInfo(Guid handoverIdentity, Guid executionIdentity, Guid? executionGroupKey, Guid processIdentity, SharedExecutionStatus status,
            SharedWorkflowHeader workflowHeader, SharedMultilanguageString title, SharedMultilanguageString taskName, string lastUser, string lastUserFullName,
            DateTime creationDate, DateTime? pickUpDate, string peggedUser, bool shouldSendGroupPushNotification, SharedMultilanguageString groupPushNotification,
            IEnumerable<string> rolesOrNull, PackedContent publicProperties, string calculatedProcessIdentity) {
            this.HandoverIdentity = handoverIdentity;
            this.ExecutionIdentity = executionIdentity;
            this.ProcessIdentity = processIdentity;
            this.Status = status;
            this.WorkflowHeader = workflowHeader;
            this.Title = title;
            this.TaskName = taskName;
            this.LastUser = lastUser;
            this.LastUserFullName = lastUserFullName;
            this.CreationDate = creationDate;
            this.PickUpDate = pickUpDate;
            this.PeggedUser = peggedUser;
            // Enumerates the roles once into a new List, so later changes to the caller's sequence
            // do not show here. A null argument stays null.
            this.RolesOrNull = rolesOrNull != null ? rolesOrNull.ToList() : null;
            this.ShouldSendGroupPushNotification = shouldSendGroupPushNotification;
            this.GroupPushNotification = groupPushNotification;
            this.ExecutionGroupKey = executionGroupKey;

            // A null argument becomes an empty PackedContent, so objects built through this
            // constructor never hold a null property bag.
            this.PublicProperties = publicProperties ?? new PackedContent();
            this.CalculatedProcessIdentity = calculatedProcessIdentity;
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
        public DateTime? PickUpDate { get; set; }
        public bool ShouldSendGroupPushNotification { get; set; }
        public SharedMultilanguageString GroupPushNotification { get; set; }
        public List<string> RolesOrNull { get; set; }
        public PackedContent PublicProperties { get; set; }

        /// <summary>
        /// Properties are filled after construction here, so PublicProperties can stay null on this
        /// path.
        /// </summary>
        [ForDeserializationOnly]
        public SharedExecutionInfo() {
        }
    }
}
