/*
 * Base for storage back ends. It holds the StorageHandle that receives each operation's result and
 * the user data an operation returns, and wraps StorableXML for typed byte serialization.
 */
using UnityEngine;
using System.Collections.Generic;

public class IStorageIO<S> where S: IStorable
{
    protected StorageHandle mHandle;
    protected object mUserData;

    private static Dictionary<string, System.Type> mTypes = null;

    /// <summary>
    /// Must be called before a read or write coroutine runs, since those report through mHandle.
    /// </summary>
    public void SetParams(StorageHandle handle, object userdata)
    {
        mHandle = handle;
        mUserData = userdata;
    }

    public object UserData
    {
        get { return mUserData; }
    }

    protected byte[] Serialize<T>(T data)
    {
        return StorableXML.Write(data, typeof(T));
    }

    protected T Deserialize<T>(byte[] bytes)
    {
        try {
            return (T)StorableXML.Read(bytes, typeof(T));
        } catch(System.Exception e) {
            Debug.LogError("IStorageIO::Deserialize> " + e.Message);
            // A failed parse is logged and becomes default(T), which is null for reference types,
            // so callers test for null instead of catching.
            return default(T);
        }
    }
}
