/*
 * Packed handover step: role names, a flag and a container for group push notifications, a task
 * name container, and expression strings for overriding the user and the role.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Engine.Model.Packed
{
    public class PackedHandoverStep : PackingContainer<PackedSingleConnectionStep>
	{
        public PackedObject<List<string>> Roles { get; set; }

        public PackedBoolean SendGroupPushNotifications { get; set;  }
        public PackingContainer GroupPushNotification { get; set; }

        public PackingContainer TaskName { get; set; }
        public PackedString UserOverrideExpression { get; set; }
        public PackedString RoleOverrideExpression { get; set; }
    }
}
