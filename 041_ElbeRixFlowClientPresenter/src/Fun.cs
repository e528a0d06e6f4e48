/*
 * No-op helpers for places that need a delegate but should do nothing. The ValueTask versions
 * return an already completed default ValueTask.
 */
namespace ElbeRix.Flow.Client.Presenter
{
  using System.Threading.Tasks;

  public static class Fun
  {
    public static void Nop<T>(T t) { }

    public static void Nop<T1, T2>(T1 t1, T2 t2) { }

    public static void Nop() { }

    public static ValueTask NopValueTask() { return new ValueTask(); }

    public static ValueTask NopValueTask<T1, T2>(T1 t1, T2 t2) { return new ValueTask(); }
  }
}
