/*
 * Write serializes the data to an XML string and reports OK without storing it anywhere. Read
 * reports OK and hands back defaultData as the user data.
 */
using System.IO;
using System.Collections;
using System.Security.Cryptography;

// Not yet implemented.
// Plan reason is max string size ~100kb.
public class PlayerPrefIO<S> : IStorageIO<S> where S: IStorable
{
    static int mSyncCount = 0;

    public IEnumerator WriteCoroutine(string path, S data)
    {
        // A null input ends the coroutine without setting a result, so the handle keeps the result
        // it already had.
        if(data == null) {
            UnityEngine.Debug.LogError("PlayerPrefSave::WriteCoroutine> Data is null!!!!  Path=" + path);
            yield break;
        }

        byte[] bytes = data.ToXML();
        string xml = StringUtil.BytesToString(bytes);

        mHandle._SetResult(StorageHandle.Result.OK);
        yield break;
    }

    public IEnumerator ReadCoroutine(string path, S defaultData)
    {
        // The result is set before mUserData, but both happen before the coroutine yields, so a
        // caller sees them together.
        mHandle._SetResult(StorageHandle.Result.OK);

        mUserData = defaultData;

        yield break;
    }
}
