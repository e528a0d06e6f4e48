/*
 * Holds at most one pending value, which the first successful Do or DoWithT consumes. Put
 * overwrites anything still pending.
 */
namespace ElbeRix.Flow.Client.Presenter
{
  using ElbeRix.Framework.Util;
  using System;

  public class SingleUse<T>
  {
    private IMaybe<T> _item = new None<T>();

    public void Put(T item)
    {
      this.Put(item.ToSome());
    }

    public void Put(IMaybe<T> item)
    {
      this._item = item;
    }

    public void Do(Action<T> action)
    {
      this._item.IfSome(action);
      this._item = new None<T>();
    }

    public void DoWithT(T t, Action<T> action)
    {
      T ret;
      // If nothing is pending or the pending value differs from t, nothing runs and the value
      // stays stored for a later call.
      if ( !this._item.TryGetValue(out ret) || !ret.Equals(t) )
        return;
      action.Invoke(t);
      this._item = new None<T>();
    }
  }
}
