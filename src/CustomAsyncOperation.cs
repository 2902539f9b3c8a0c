/*
 * Base for yieldable operations that wrap an inner coroutine. Each MoveNext steps it and sets
 * IsDone once it ends, and IsError reports true for any non-empty Error a subclass sets.
 */
using System.Collections;

public abstract class CustomAsyncOperation : IEnumerator
{
    protected IEnumerator _coroutine;
    public virtual bool IsDone { get; protected set; }
    public bool IsError { get { return !string.IsNullOrEmpty(Error); } }
    public string Error { get; protected set; }
    public object Current { get { return _coroutine.Current; } }
    public bool MoveNext()
    {
        IsDone = !_coroutine.MoveNext();
        return !IsDone;
    }

    public void Reset()
    {
    }
}
