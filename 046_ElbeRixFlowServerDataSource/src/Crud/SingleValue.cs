/*
 * Holds one value of type T in a settable property named Value__.
 */
namespace ElbeRix.Flow.Server.DataSource.Crud
{
    public class SingleValue<T>
    {
        public T Value__ { get; set; }
    }
 }
