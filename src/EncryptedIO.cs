using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// Stores data encrypted with Rijndael under path+"-Data" and its key and IV under path+"-Keys".
/// </summary>
public class EncryptedIO<S> : IStorageIO<S> where S: IStorable
{
    private class Keys
    {
        public byte[] key;
        public byte[] iv;
    }

    // Generate new key.
    // generateNewKey == false     means to generate key only once per version of game.
    // generateNewKey == true      means to generate new key before storage key.
    public IEnumerator WriteCoroutine(string path, S data, bool generateNewKey = false)
    {
        if(data == null) {
            Debug.LogError("EncryptedSave::WriteCoroutine> Data is null!!!!  Path=" + path);
            yield break;
        }

        string pathKeys = path + "-Keys";
        string pathData = path + "-Data";

        Rijndael algo = Rijndael.Create();

        Keys keys = new Keys();

        // Keys are reused when they can be read; a failed read falls back to generating new keys.
        if(!generateNewKey) {
            byte[] data_keys = null;

            // Read keys.
            var keysRead = LocalStorage.Read(pathKeys);
            if(keysRead != null) yield return keysRead; else Debug.LogError("");
            // A null handle has already been logged, but this line still reads it and would throw.
            if(keysRead.result == StorageHandle.Result.OK) {
                data_keys = (byte[])keysRead.data;
            } else {
                generateNewKey = true;
            }

            // Keys that do not parse count as a failed read.
            if(!generateNewKey) {
                keys = base.Deserialize<Keys>(data_keys) ?? keys;
                generateNewKey = keys.key == null;
            }
        }

        // New keys are written before the data, so the stored data always matches the stored keys.
        if(generateNewKey) {
            algo.GenerateKey();
            algo.GenerateIV();

            keys.key = algo.Key;
            keys.iv = algo.IV;

            // Write out keys
            byte[] bytesKeys = base.Serialize<Keys>(keys);

            // Write bytes to local storage,
            var keysWrite = LocalStorage.Write(pathKeys, bytesKeys);
            if(keysWrite != null) yield return keysWrite; else Debug.LogError("");
            if(keysWrite.result != StorageHandle.Result.OK) {
                mHandle._SetResult(StorageHandle.Result.ERROR);
                yield break;
            }
        } else {
            algo.Key = keys.key;
            algo.IV = keys.iv;
        }

        // Serialize data to bytes.
        byte[] bytesData = base.Serialize<S>(data);

        // Encrypt bytes.
        ICryptoTransform transform = null;
        try {
            transform = algo.CreateEncryptor();
        } catch(CryptographicException e) {
            Debug.LogError(e);
        }
        // Throws if CreateEncryptor failed above, since transform then stays null.
        byte[] bytesDataEncrypted = transform.TransformFinalBlock(bytesData, 0, bytesData.Length);
        
        // Write bytes to local storage,
        var dataWrite = LocalStorage.Write(pathData, bytesDataEncrypted);
        if(dataWrite != null) yield return dataWrite; else Debug.LogError("");
        if(dataWrite.result != StorageHandle.Result.OK) {
            mHandle._SetResult(StorageHandle.Result.ERROR);
            yield break;
        }

        // Done.
        mHandle._SetResult(StorageHandle.Result.OK);
        yield break;
    }

    public IEnumerator ReadCoroutine(string path)
    {
        string pathKeys = path + "-Keys";
        string pathData = path + "-Data";

        // Read keys.
        byte[] bytesKeys;
        var keysRead = LocalStorage.Read(pathKeys);
        if(keysRead != null) yield return keysRead; else Debug.LogError("");
        // Any failed key read ends with ERROR before the data file is read.
        if(keysRead.result == StorageHandle.Result.OK) {
            bytesKeys = (byte[])keysRead.data;
        } else {
            // Either we have no keys, or they are out-of-date.
            mHandle._SetResult(StorageHandle.Result.ERROR);
            yield break;
        }
        Keys keys = base.Deserialize<Keys>(bytesKeys);
        
        // Read data.
        byte[] bytesDataEncrypted;
        var dataRead = LocalStorage.Read(pathData);
        if(dataRead != null) yield return dataRead; else Debug.LogError("");
        if(dataRead.result == StorageHandle.Result.OK) {
            bytesDataEncrypted = (byte[])dataRead.data;
        } else {
            // Either we have no data, or it was corrupted.
            mHandle._SetResult(StorageHandle.Result.ERROR);
            yield break;
        }
        
        // bytes->
        
        Rijndael algo = Rijndael.Create();
        
        // Decrypt bytes.
        // Corrupted keys or data, or data written under other keys, fail here and end with ERROR.
        byte[] bytesData;
        try {
            algo.Key = keys.key;
            algo.IV = keys.iv;
            ICryptoTransform transform = algo.CreateDecryptor();
            bytesData = transform.TransformFinalBlock(bytesDataEncrypted, 0, bytesDataEncrypted.Length);
        } catch(System.Exception e) {
            Debug.LogError(e);
            mHandle._SetResult(StorageHandle.Result.ERROR);
            yield break;
        }
        
        // Deserialize bytes to data,
        S data = base.Deserialize<S>(bytesData);
        
        // ->data

        if(data == null) {
            mHandle._SetResult(StorageHandle.Result.ERROR);
            yield break;
        }

        // Done.
        mHandle._SetResult(StorageHandle.Result.OK);
        // On success the loaded object replaces mUserData, which is the caller's result.
        mUserData = data;
        yield break;
    }
}
