/*
 * Holds a role's id, role group id and name; the constructor sets them once, and private setters
 * keep them fixed afterwards.
 */
using System;

namespace ElbeRix.Portal.Services.Roles {
    public class RoleViewModel {
        public RoleViewModel(Guid id, Guid roleGroupId, string name) {
            Id = id;
            RoleGroupId = roleGroupId;
            Name = name;
        }

        public Guid Id { get; private set; }
        public Guid RoleGroupId { get; private set; }
        public string Name { get; private set; }
    }
}
