/*
 * Shows "V" plus the application version, adds a "Build for" line when the build config names a
 * target, and removes itself when the watermark is off.
 */
using EasyBuild;
using TMPro;
using UnityEngine;

public class VersionNumberText : MonoBehaviour
{
    void Start()
    {
        RuntimeBuildConfig buildConfig = RuntimeBuildConfig.GetInstance();
        if (!buildConfig.ShowWatermark)
        {
            Destroy(gameObject);
            // Returning here keeps the text setup from running on an object already marked for
            // destruction.
            return;
        }

        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
        text.text = "V" + Application.version;

        if (!string.IsNullOrEmpty(buildConfig.BuildFor))
        {
            text.text += "\nBuild for: " + buildConfig.BuildFor;
        }
    }
}
