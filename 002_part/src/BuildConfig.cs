using UnityEngine;

[System.Serializable]
public class BuildConfig
{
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
