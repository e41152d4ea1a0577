using System;
using System.IO;
using UnityEngine;
[Serializable]
public class ScreenCapture : MonoBehaviour
{
    public string folder = "ScreenShots";
    public int frameRate = 0;
    string realFolder;
    public virtual void Start()
    {
        realFolder = "";
        UnityEngine.Debug.Log("Created folder " + Application.dataPath);
        // Zero leaves captureFramerate unchanged; any other value fixes capture time per frame.
        if (!(frameRate == 0))
        {
            UnityEngine.Time.captureFramerate = frameRate;
        }
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.F9))
        {
            string timedOutName;
            string fname;
            string path;
            string str = "/";
            // The date and time stamps become nested subfolders, so each key press creates a new
            // directory.
            string[] values = new[] { ((System.DateTime.Now).ToString("MMddyyyy")), ((System.DateTime.Now).ToString("Hmmssffffff")) };
            realFolder = Application.dataPath + str + folder + str + string.Join(str, values);
            UnityEngine.Debug.Log("Created folder " + realFolder);
            Directory.CreateDirectory(realFolder);
            // An empty folder still creates the stamped directory above but saves the screenshot
            // under a plain timestamped name instead.
            if (folder == "")
            {
                UnityEngine.Application.CaptureScreenshot("Screenshot " + ((System.DateTime.Now).ToString("MMddyyyy  Hmmssffffff")) + ".png", 0);
                UnityEngine.Debug.Log("Screenshot created");
            }
            else
            {
                timedOutName = (System.DateTime.Now).ToString("+Hmmssffffff") + ".png";
                fname = timedOutName;
                path = (realFolder + ("/" + fname));
                UnityEngine.Debug.Log(fname);
                UnityEngine.Application.CaptureScreenshot(path);
            }
        }
    }

    public virtual void Main()
    {
    }
}
