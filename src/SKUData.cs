[System.Serializable]
public class SKUData
{
    public BuildConfig options;
    /// <summary>
    /// Text for the Android manifest of this store build.
    /// </summary>
    public string manifest; //Only used for AndroidManifest.xml
}
