/*
 * Basic tab data: numeric id, Guid code, title, description and internal name. ToString returns
 * InternalName, so it returns null when that is unset.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Portal.Models
{
    public class TabBaseViewModel
    {
        public override string ToString()
        {
            return InternalName;
        }

        public int Id { get; set; }
        public Guid Code { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string InternalName { get; set; }


    }
}
