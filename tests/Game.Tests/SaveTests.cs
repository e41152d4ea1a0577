/*
 * Exercises the save layer. EncryptedIO writes a slot as path-Data and path-Keys files under
 * Application.dataPath and reads it back, and LocalStorage handles finish when a coroutine yields
 * on them. PlayerPrefIO writes nothing and reads back the default it is given, and Test objects
 * survive an XML round trip. Fresh points dataPath at a new temporary folder for each test, and
 * Run wires an IO object to a StorageHandle and drives it for three steps before its result is
 * read.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Test = GameDataTest.Test;

public class SaveTests
{
    /// <summary>
    /// An empty behaviour whose only use is to host coroutines.
    /// </summary>
    class Runner : MonoBehaviour { }

    static string Fresh()
    {
        Host.Reset();
        // A GUID-named folder per call keeps files from other tests and runs apart; the returned
        // slot path is relative to it.
        Application.dataPath = Path.Combine(Path.GetTempPath(), "savetests-" + System.Guid.NewGuid().ToString("N"));
        return "saves/slot";
    }

    // Yields on the handle from a coroutine, as a save manager would.
    static StorageHandle Run(IStorageIO<Test> io, IEnumerator process, object userdata = null)
    {
        // The handle gets its parameters and its process before the coroutine starts on a
        // throwaway Runner.
        var handle = new StorageHandle();
        io.SetParams(handle, userdata);
        handle._SetIOProcess(process);
        new GameObject("io").AddComponent<Runner>().StartCoroutine(handle);
        Host.Step(3);
        return handle;
    }

    /// <summary>
    /// Covers a negative int, a float with no exact binary form, false, a string with XML special
    /// characters, an array mixing both IStorable kinds with a null, and a null sub.
    /// </summary>
    static Test Sample() => new Test {
        a = -7, b = 0.1f, c = false, d = "<a & b>",
        array = new IStorable[] { new GameDataTest.Elem { name = "x", data = 5 }, new GameDataTest.Sub { subA = 3, subB = 2.5f }, null },
        sub = null,
    };

    static void AssertSame(Test x, Test y)
    {
        Assert.Equal((x.a, x.b, x.c, x.d), (y.a, y.b, y.c, y.d));
        Assert.Equal(x.sub == null, y.sub == null);
        if (x.sub != null) Assert.Equal((x.sub.subA, x.sub.subB), (y.sub.subA, y.sub.subB));
        Assert.Equal(x.array.Length, y.array.Length);
        for (int i = 0; i < x.array.Length; i++) {
            // Elements are compared by runtime type first, so a null must stay null and a Sub must
            // not come back as an Elem.
            Assert.Equal(x.array[i]?.GetType(), y.array[i]?.GetType());
            if (x.array[i] is GameDataTest.Elem e) Assert.Equal((e.name, e.data), (((GameDataTest.Elem)y.array[i]).name, ((GameDataTest.Elem)y.array[i]).data));
            if (x.array[i] is GameDataTest.Sub s) Assert.Equal((s.subA, s.subB), (((GameDataTest.Sub)y.array[i]).subA, ((GameDataTest.Sub)y.array[i]).subB));
        }
    }

    [Fact]
    public void EncryptedSaveReadsBackWhatWasWritten()
    {
        string path = Fresh();
        var io = new EncryptedIO<Test>();
        Test data = Sample();
        Assert.Equal(StorageHandle.Result.OK, Run(io, io.WriteCoroutine(path, data)).result);
        byte[] stored = File.ReadAllBytes(Path.Combine(Application.dataPath, path + "-Data"));
        // The escaped XML form of d does not appear in the data file, so the data is not stored as
        // plain XML.
        Assert.DoesNotContain("<a &amp; b>", StringUtil.BytesToString(stored));

        var read = new EncryptedIO<Test>();
        Assert.Equal(StorageHandle.Result.OK, Run(read, read.ReadCoroutine(path)).result);
        AssertSame(data, (Test)read.UserData);

        // A data or keys file that cannot be written fails the save.
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "a-Data"));
        // A directory standing at the file's path makes the write fail, first at a-Data and then
        // at b-Keys.
        Assert.Equal(StorageHandle.Result.ERROR, Run(io, io.WriteCoroutine("a", data)).result);
        Directory.CreateDirectory(Path.Combine(Application.dataPath, "b-Keys"));
        Assert.Equal(StorageHandle.Result.ERROR, Run(io, io.WriteCoroutine("b", data)).result);
    }

    [Fact]
    public void EncryptedSaveKeepsStoredKeysUnlessAskedOrUnreadable()
    {
        string path = Fresh();
        string keysFile = Path.Combine(Application.dataPath, path + "-Keys");
        var io = new EncryptedIO<Test>();
        Run(io, io.WriteCoroutine(path, new Test()));
        byte[] first = File.ReadAllBytes(keysFile);
        Run(io, io.WriteCoroutine(path, Sample()));
        // A second write reuses the keys file byte for byte; passing true writes new keys.
        Assert.Equal(first, File.ReadAllBytes(keysFile));
        Run(io, io.WriteCoroutine(path, Sample(), true));
        Assert.NotEqual(first, File.ReadAllBytes(keysFile));
        Assert.Equal(StorageHandle.Result.OK, Run(io, io.ReadCoroutine(path)).result);
        AssertSame(Sample(), (Test)io.UserData);

        File.WriteAllText(keysFile, "x");
        // An unreadable keys file fails the read, but the next write replaces it and reading works
        // again.
        Assert.Equal(StorageHandle.Result.ERROR, Run(io, io.ReadCoroutine(path)).result);
        Assert.Equal(StorageHandle.Result.OK, Run(io, io.WriteCoroutine(path, Sample())).result);
        Assert.Equal(StorageHandle.Result.OK, Run(io, io.ReadCoroutine(path)).result);
    }

    [Fact]
    public void EncryptedReadFailsWithoutKeysOrDataOrUnderOtherKeys()
    {
        string path = Fresh();
        var io = new EncryptedIO<Test>();
        // Nothing has been written yet, so the read fails.
        Assert.Equal(StorageHandle.Result.ERROR, Run(io, io.ReadCoroutine(path)).result);

        Run(io, io.WriteCoroutine(path, Sample()));
        Run(io, io.WriteCoroutine("other", Sample()));
        File.Delete(Path.Combine(Application.dataPath, path + "-Data"));
        Assert.Equal(StorageHandle.Result.ERROR, Run(io, io.ReadCoroutine(path)).result);

        File.Copy(Path.Combine(Application.dataPath, "other-Data"), Path.Combine(Application.dataPath, path + "-Data"));
        var read = new EncryptedIO<Test>();
        // The data of slot "other" under this slot's keys fails to read and leaves UserData null.
        Assert.Equal(StorageHandle.Result.ERROR, Run(read, read.ReadCoroutine(path)).result);
        Assert.Null(read.UserData);
    }

    [Fact]
    public void YieldingOnHandlesRunsLocalStorageToTheEnd()
    {
        Fresh();
        var results = new System.Collections.Generic.List<StorageHandle>();
        IEnumerator Save()
        {
            foreach (var h in new[] { LocalStorage.Write("a/b.bin", new byte[] { 1, 2, 3 }), LocalStorage.Read("a/b.bin"), LocalStorage.Read("a/none") }) {
                // Each handle is still UNKNOWN when it is created, before the coroutine yields on
                // it.
                Assert.Equal(StorageHandle.Result.UNKNOWN, h.result);
                yield return h;
                results.Add(h);
            }
        }
        new GameObject("io").AddComponent<Runner>().StartCoroutine(Save());
        Host.Step(5);
        // The write and the first read succeed, a missing file gives ERROR, and the read's data
        // holds the written bytes.
        Assert.Equal(new[] { StorageHandle.Result.OK, StorageHandle.Result.OK, StorageHandle.Result.ERROR }, results.Select(h => h.result));
        Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])results[1].data);
    }

    [Fact]
    public void PlayerPrefIOStoresNothingAndReadsTheDefault()
    {
        string path = Fresh();
        var io = new PlayerPrefIO<Test>();
        Assert.Equal(StorageHandle.Result.OK, Run(io, io.WriteCoroutine(path, Sample())).result);
        // Neither a PlayerPrefs key nor a data folder is created.
        Assert.False(PlayerPrefs.HasKey(path) || Directory.Exists(Application.dataPath));
        var def = new Test();
        Assert.Equal(StorageHandle.Result.OK, Run(io, io.ReadCoroutine(path, def), "caller").result);
        // The read hands back the very default object it was passed.
        Assert.Same(def, io.UserData);
        // Writing null leaves the result UNKNOWN.
        Assert.Equal(StorageHandle.Result.UNKNOWN, Run(io, io.WriteCoroutine(path, null)).result);
    }

    [Fact]
    public void GameDataTestLogsBothFormsAlike()
    {
        Fresh();
        new GameObject("test").AddComponent<GameDataTest>();
        var xml = Host.Log.Where(l => l.StartsWith("<?xml")).ToList();
        // Adding the component logs five XML documents: the first two match, the third holds subB
        // 0, the fourth holds the name, and the fifth matches the fourth.
        Assert.Equal(5, xml.Count);
        Assert.Equal(xml[0], xml[1]);
        Assert.Contains("<subB>0</subB>", xml[2]);
        Assert.Contains("<name>name</name>", xml[3]);
        Assert.Equal(xml[3], xml[4]);
    }

    [Fact]
    public void XmlRoundTripFillsEveryShape()
    {
        Host.Reset();
        Test data = Sample(), copy = new Test();
        copy.InitializeFromXML(data.ToXML());
        AssertSame(data, copy);
        data = new Test { d = "", array = new IStorable[0] };
        // An empty string and an empty array round-trip as well.
        copy.InitializeFromXML(data.ToXML());
        AssertSame(data, copy);
    }
}
