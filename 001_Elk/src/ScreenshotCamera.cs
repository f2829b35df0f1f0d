/*
 * Saves a screenshot at twice the screen size into a Saves/Screenshots folder one level above the
 * data path, numbering files with a counter kept through PlayerPrefsManager. The most recently
 * awoken instance becomes the static instance.
 */
using System.IO;
using UnityEngine;

public class ScreenshotCamera : MonoBehaviour
{
    public static ScreenshotCamera instance;
    private void Awake()
    {
        ScreenshotCamera.instance = this;
    }

    public void Screenshot()
    {
        int screenshotNum = PlayerPrefsManager.GetInt("ScreenshotNum", 0);
        // "000#" pads to four digits, so counter 7 gives Elk_0007.png; past 9999 more digits
        // appear.
        string path = Application.dataPath + "/../Saves/Screenshots/Elk_" + screenshotNum.ToString("000#") + ".png";

        System.IO.Directory.CreateDirectory(Application.dataPath + "/../Saves/Screenshots/");

        ScreenCapture.CaptureScreenshot(path, 2);

        // Saved at once, so numbering continues in later sessions.
        PlayerPrefsManager.SetInt("ScreenshotNum", screenshotNum + 1);
        PlayerPrefsManager.Save(null);
    }
}
