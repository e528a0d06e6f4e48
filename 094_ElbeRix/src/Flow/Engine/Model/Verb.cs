/*
 * Declares Verb, a class with no members.
 */
namespace ElbeRix.Flow.Engine.Model
{
  public class Verb
  {
  }
}
