/*
 * Holds the packed fields of a handover step: a role list, a flag and a container for group push
 * notifications, a task name container, and two override expressions as strings. The class derives
 * from PackingContainer typed by PackedSingleConnectionStep, so it sits on the same
 * single-connection step layer as the script, pop and machine steps. Every property is a plain
 * pass-through to its private field with no checks, so whatever is assigned, null included, is
 * read back unchanged.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;
namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedHandoverStep : PackingContainer<PackedSingleConnectionStep>
    {
        public PackedObject<List<string>> Roles
        {
            get
            {
                return this.roles;
            }
            set
            {
                this.roles = value;
            }
        }
        public PackedBoolean SendGroupPushNotifications
        {
            get
            {
                return this.sendGroupPushNotifications;
            }
            set
            {
                this.sendGroupPushNotifications = value;
            }
        }
        /// <summary>
        /// GroupPushNotification and TaskName are typed only as PackingContainer, so this class
        /// does not fix the packed shape of their content.
        /// </summary>
        public PackingContainer GroupPushNotification
        {
            get
            {
                return this.groupPushNotification;
            }
            set
            {
                this.groupPushNotification = value;
            }
        }
        public PackingContainer TaskName
        {
            get
            {
                return this.taskName;
            }
            set
            {
                this.taskName = value;
            }
        }
        public PackedString UserOverrideExpression
        {
            get
            {
                return this.userOverrideExpression;
            }
            set
            {
                this.userOverrideExpression = value;
            }
        }
        public PackedString RoleOverrideExpression
        {
            get
            {
                return this.roleOverrideExpression;
            }
            set
            {
                this.roleOverrideExpression = value;
            }
        }
        private PackedObject<List<string>> roles;
        private PackedBoolean sendGroupPushNotifications;
        private PackingContainer groupPushNotification;
        private PackingContainer taskName;
        private PackedString userOverrideExpression;
        private PackedString roleOverrideExpression;
    }
}
