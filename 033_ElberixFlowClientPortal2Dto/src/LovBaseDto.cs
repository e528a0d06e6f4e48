/*
 * Holds a Lov's Guid id, its name, a cascading flag and an optional cascading lookup Lov id.
 */
using System;

namespace Elberix.Flow.Client.Portal2.Dto
{
    public class LovBaseDto
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsCascading { get; set; }
        public Guid? CascadingLookupLovId { get; set; }
    }
}
