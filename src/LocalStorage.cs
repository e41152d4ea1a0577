using UnityEngine;
using System.Collections;
using System.IO;

// Files in the game's data folder, read and written through StorageHandles.
public static class LocalStorage
{
    public static StorageHandle Read(string path)
    {
        var handle = new StorageHandle();
        // An iterator body runs only when stepped, so nothing is read until the handle drives the
        // process.
        handle._SetIOProcess(ReadProcess(handle, Path.Combine(Application.dataPath, path)));
        return handle;
    }

    public static StorageHandle Write(string path, byte[] bytes)
    {
        var handle = new StorageHandle();
        handle._SetIOProcess(WriteProcess(handle, Path.Combine(Application.dataPath, path), bytes));
        return handle;
    }

    private static IEnumerator ReadProcess(StorageHandle handle, string file)
    {
        try {
            // Any failure, such as a missing file, gives ERROR with no log, and data is not
            // assigned.
            handle.data = File.ReadAllBytes(file);
            handle._SetResult(StorageHandle.Result.OK);
        } catch(System.Exception) {
            handle._SetResult(StorageHandle.Result.ERROR);
        }
        yield break;
    }

    private static IEnumerator WriteProcess(StorageHandle handle, string file, byte[] bytes)
    {
        try {
            // Creates any missing folders first, so a path into a new subfolder can be written.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, bytes);
            handle._SetResult(StorageHandle.Result.OK);
        } catch(System.Exception e) {
            Debug.LogError("LocalStorage::Write> " + e.Message);
            handle._SetResult(StorageHandle.Result.ERROR);
        }
        yield break;
    }
}
