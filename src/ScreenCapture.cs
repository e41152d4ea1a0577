/*
 * When F9 is pressed, builds a folder path under Application.dataPath from folder plus the current
 * date and time, creates that folder, and saves a PNG screenshot.
 */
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
        Debug.Log("Created folder " + Application.dataPath);
        // A zero frameRate leaves Time.captureFramerate as it was.
        if (frameRate != 0)
        {
            Time.captureFramerate = frameRate;
        }
    }

    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.F9))
        {
            string str = "/";
            string[] values = new[] { DateTime.Now.ToString("MMddyyyy"), DateTime.Now.ToString("Hmmssffffff") };
            // With folder "ScreenShots" the path is dataPath/ScreenShots/ followed by the MMddyyyy
            // part, a slash and the Hmmssffffff part.
            realFolder = Application.dataPath + str + folder + str + string.Join(str, values);
            Debug.Log("Created folder " + realFolder);
            Directory.CreateDirectory(realFolder);
            // With an empty folder the screenshot name has no directory part, so the folder that
            // was just created is not used.
            if (folder == "")
            {
                Application.CaptureScreenshot("Screenshot " + DateTime.Now.ToString("MMddyyyy  Hmmssffffff") + ".png", 0);
                Debug.Log("Screenshot created");
            }
            else
            {
                string fname = DateTime.Now.ToString("+Hmmssffffff") + ".png";
                Debug.Log(fname);
                Application.CaptureScreenshot(realFolder + "/" + fname);
            }
        }
    }

    public virtual void Main()
    {
    }
}
