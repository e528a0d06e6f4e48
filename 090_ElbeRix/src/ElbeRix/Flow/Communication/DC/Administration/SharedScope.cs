/*
 * Pairs a scope name with an id; with no parameterless constructor, both must always be given.
 */
namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedScope
    {

        public SharedScope(string Name, int id)
        {
            this.Name = Name;
            this.Id = id;
        }

        public string Name { get; set; }


        public int Id { get; set; }

    }
}
