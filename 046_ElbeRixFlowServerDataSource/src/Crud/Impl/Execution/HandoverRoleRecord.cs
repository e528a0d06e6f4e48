/*
 * Maps a role assignment for a handover to a row of DBHandoverRole and back. Several rows can
 * share a HandoverIdentity, since Id alone is the key. Neither mapping copies IsArchive, so it is
 * changed by store updates such as the archiver's.
 */
using ElbeRix.Flow.Server.DC;
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    [Table("DBHandoverRole")]
    public class HandoverRoleRecord : IArchivableRecord
    {
        public static HandoverRoleRecord FromDomain(ServerHandoverRole hr)
        {
            return new HandoverRoleRecord()
            {
                Id = hr.Id,
                HandoverIdentity = hr.HandoverIdentity,
                Role = hr.Role
            };
        }

        public ServerHandoverRole ToDomain()
        {
            return new ServerHandoverRole()
            {
                Id = Id,
                HandoverIdentity = HandoverIdentity,
                Role = Role
            };
        }

        /// <summary>
        /// Auto-incremented by the store; FromDomain still copies the domain Id.
        /// </summary>
        [PrimaryKey]
        [AutoIncrement]
        public int Id { get; set; }

        [Indexed]
        public Guid HandoverIdentity { get; set; }

        [Indexed]
        public string Role { get; set; }

        //Die Datenbank hat kein Bool drinne, deshalb kann man bst == true nicht auf die Datenbank übergeben
        [Indexed]
        public bool IsArchive { get; internal set; }
    }
}
