using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for storage back ends; SetParams must run before a coroutine starts, because the coroutines
/// write to mHandle.
/// </summary>
public class IStorageIO<S> where S: IStorable
{
    protected StorageHandle mHandle;
    protected object mUserData;

    private static Dictionary<string, System.Type> mTypes = null;

    public void SetParams(StorageHandle handle, object userdata)
    {
        mHandle = handle;
        mUserData = userdata;
    }
}
