/*
 * Serializable pairs binding a string id to a TextAsset or to a Material, editable in Inspector
 * lists.
 */
using UnityEngine;

[System.Serializable]
public class LocalFile
{
    public string id;
    public TextAsset file;
}

[System.Serializable]
public class MaterialFile
{
    public string id;
    public Material material;
}
