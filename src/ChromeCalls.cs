/*
 * Declares GAEData, a serializable record of product fields, and ChromeCalls, a component holding
 * a GUI style, two textures, an initialized flag and an array of GAEData.
 */
using UnityEngine;

[System.Serializable]
public class GAEData
{
    public string pid;
    public string game;
    public string ptype;
    public string name;
    public string description;
    public int price;
    public bool purchased;
    public string token;
}

public class ChromeCalls : MonoBehaviour
{
    /// <summary>
    /// Static slot shared by every instance; starts null.
    /// </summary>
    private static ChromeCalls sInst = null;

    public GUIStyle style;
    public Texture2D fullScreen;
    public Texture2D windowed;

    public bool isInitialized = false;

    public GAEData[] data;
}
