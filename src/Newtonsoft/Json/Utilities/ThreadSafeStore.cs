/*
 * A lazily filled cache that creates a value for each key on first request. Get reads without
 * taking the lock. A write copies the dictionary, adds the key and swaps in the new reference, so
 * a reader never sees a dictionary while it is being changed. The creator runs outside the lock,
 * so two threads may create a value for the same key; the value stored first is the one both get
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
  internal class ThreadSafeStore<TKey, TValue>
  {
    private Dictionary<TKey, TValue> _store;
    private readonly object _lock = new object();
    private readonly Func<TKey, TValue> _creator;

    public ThreadSafeStore(Func<TKey,TValue> creator)
    {
      if (creator == null)
        throw new ArgumentNullException(nameof (creator));
      this._creator = creator;
    }

    public TValue Get(TKey key)
    {
      if (this._store == null)
        return this.AddValue(key);
      TValue value;
      if (!this._store.TryGetValue(key, out value))
        return this.AddValue(key);
      return value;
    }

    private TValue AddValue(TKey key)
    {
      TValue value = this._creator(key);
      lock (this._lock)
      {
        if (this._store == null)
        {
          this._store = new Dictionary<TKey, TValue>();
          this._store[key] = value;
        }
        else
        {
          TValue existing;
          // Another thread stored this key first; its value is returned and the freshly created
          // one is dropped.
          if (this._store.TryGetValue(key, out existing))
            return existing;
          Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(this._store);
          dictionary[key] = value;
          this._store = dictionary;
        }
        return value;
      }
    }
  }
}
