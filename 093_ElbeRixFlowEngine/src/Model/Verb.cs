/*
 * Declares an empty model class with no members.
 */
namespace ElbeRix.Flow.Engine.Model
{
	public class Verb
	{
	}
}
