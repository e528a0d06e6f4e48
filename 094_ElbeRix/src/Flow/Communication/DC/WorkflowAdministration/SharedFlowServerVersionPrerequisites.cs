/*
 * Holds three lists of names (connectors, custom properties and role trees) and merges two such
 * sets with Union, which builds a new instance and leaves both inputs unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
  public class SharedFlowServerVersionPrerequisites
  {
    /// <summary>
    /// Leaves all three lists null, and Union on such an instance throws; use Empty() for a blank
    /// set.
    /// </summary>
    public SharedFlowServerVersionPrerequisites()
    {
    }

    /// <summary>
    /// Copies each sequence into a new list; a null argument throws.
    /// </summary>
    public SharedFlowServerVersionPrerequisites(IEnumerable<string> connectors, IEnumerable<string> customProperties, IEnumerable<string> roleTrees)
    {
      this.Connectors = connectors.ToList();
      this.RoleTrees = roleTrees.ToList();
      this.CustomProperties = customProperties.ToList();
    }

    public static SharedFlowServerVersionPrerequisites Empty()
    {
      return new SharedFlowServerVersionPrerequisites(Enumerable.Empty<string>(), Enumerable.Empty<string>(), Enumerable.Empty<string>());
    }

    /// <summary>
    /// LINQ Union removes duplicates with case-sensitive string equality and keeps first-seen
    /// order: ["a","b"] with ["b","c"] gives ["a","b","c"].
    /// </summary>
    public SharedFlowServerVersionPrerequisites Union(SharedFlowServerVersionPrerequisites other)
    {
      return new SharedFlowServerVersionPrerequisites(
        this.Connectors.Union(other.Connectors),
        this.CustomProperties.Union(other.CustomProperties),
        this.RoleTrees.Union(other.RoleTrees));
    }

    public List<string> Connectors { get; set; }
    public List<string> RoleTrees { get; set; }
    public List<string> CustomProperties { get; set; }
  }
}
