/*
 * Entity for a plug-in: code, description, state and type enums, a redraw flag, and commands
 * stored by PluginId.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Enums;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class Plugin : Entity<int>
    {
        public virtual string Code { get; set; }
        public virtual string Description { get; set; }
        public virtual IList<Command> Commands { get; set; }
        public virtual PluginState State { get; set; }
        public virtual PluginType Type { get; set; }
        public virtual bool IsRedrawable { get; set; }
    }
}
