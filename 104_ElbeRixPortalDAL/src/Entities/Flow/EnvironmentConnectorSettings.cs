/*
 * Holds one named setting value for a connector in an environment. It is identified by environment
 * id, connector id and setting name together, not by a single id.
 */
namespace ElbeRix.Portal.DAL.Entities.Flow
{
    public class EnvironmentConnectorSettings
    {
        public virtual int EnvironmentId { get; set; }
        public virtual int ConnectorId { get; set; }
        public virtual string Setting { get; set; }
        public virtual string Value { get; set; }
        public virtual Environments Environment { get; set; }
        /// <summary>
        /// Equality is by the composite key of environment, connector and setting name.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            var other = obj as EnvironmentConnectorSettings;
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return EnvironmentId == other.EnvironmentId
                && ConnectorId == other.ConnectorId
                && string.Equals(Setting, other.Setting);
        }
        /// <summary>
        /// Sums the three hashes, and an int hashes to its own value: EnvironmentId 2 and
        /// ConnectorId 3 give 5 plus the setting name's hash. Instances that Equals treats as equal
        /// always produce equal sums.
        /// </summary>
        public override int GetHashCode()
        {
            return EnvironmentId.GetHashCode() + ConnectorId.GetHashCode() 
                + Setting.GetHashCode() ;
        }
    }
}
