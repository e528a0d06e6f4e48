/*
 * Kind of a custom property's value: Text (0) or Table (1).
 */
namespace ElbeRix.Flow.Communication.DC.Administration {
	public enum SharedCustomPropertyType {
		Text, Table
	}
}
