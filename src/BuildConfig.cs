using UnityEngine;

[System.Serializable]
public class BuildConfig
{
    public enum BUILD_MODE { DEBUG, RELEASE }

    /// <summary>
    /// The config of the running build, chosen by LevelDatabase.
    /// </summary>
    public static BuildConfig I;

    public BUILD_MODE BuildType;
    public Texture2D[] iOSIcons;
    public Texture2D[] AndroidIcons;
    public string[] flags; // post process flags
    [System.NonSerialized] public string[] preFlags; // from the editor, before adding AllAreFree flags
    
    public void Init()
    {
        // Shallow copy, so later edits to flags leave preFlags unchanged.
        preFlags = (string[])flags.Clone();
    }
}
