/*
 * Lets a coroutine wait on a storage operation. Yielding the handle steps the wrapped IO process
 * through MoveNext and Current, the process reports its outcome with _SetResult, and callers read
 * result once iteration ends. The data field carries what a read returned.
 */
using UnityEngine;
using System.Collections;

public class StorageHandle : IEnumerator
{
    public enum Result
    {
        UNKNOWN,
        OK,
        ERROR
    }

    private Result mResult = Result.UNKNOWN;
    private IEnumerator mIOProcess;

    public object data;

    public Result result
    {
        get { return mResult; }
    }

    public object Current
    {
        get { return mIOProcess != null ? mIOProcess.Current : null; }
    }

    public bool MoveNext()
    {
        // With no process set, MoveNext returns false at once, so yielding the handle finishes
        // immediately with the result left as it was.
        return mIOProcess != null && mIOProcess.MoveNext();
    }

    /// <summary>
    /// Returns the handle to UNKNOWN and detaches the process; data is left untouched.
    /// </summary>
    public void Reset()
    {
        mResult = Result.UNKNOWN;
        mIOProcess = null;
    }

    public void _SetResult(Result result)
    {
        mResult = result;
    }

    public void _SetIOProcess(IEnumerator process)
    {
        mIOProcess = process;
    }
}
