/*
 * Shows a developer-only overlay that briefly reports mission completion results from
 * MissionManager. Outside developer builds and the editor, the object destroys itself in Awake.
 * Otherwise the canvas starts hidden. For each kind of result that is switched on, it shows the id
 * with a suffix, the description and a colour, then hides after displayTime.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MissionDebugDisplay : MonoBehaviour
{
    [Header("Properties")]
    public float displayTime;

    public bool displayNewlyCompleted;
    public bool displayAlreadyCompleted;
    public bool displayNotFound;

    [Header("References")]
    public Canvas canvas;

    public TextMeshProUGUI idText;
    public TextMeshProUGUI internalDescriptionText;

    public Image missionBgImage;

    void Awake()
    {
        // Destroy takes effect only at the end of the frame, so the rest of Awake still runs.
        if (!DebugControls.isDeveloperOrEditor)
        {
            Destroy(gameObject);
        }

        canvas.enabled = false;
    }

    void OnEnable()
    {
        MissionManager.onMissionCompleted += HandleMissionComplete;
        MissionManager.onMissionAlreadyCompleted += HandleMissionAlreadyComplete;
        MissionManager.onMissionNotFound += HandleMissionNotFound;
    }

    void OnDisable()
    {
        MissionManager.onMissionCompleted -= HandleMissionComplete;
        MissionManager.onMissionAlreadyCompleted -= HandleMissionAlreadyComplete;
        MissionManager.onMissionNotFound -= HandleMissionNotFound;
    }

    void HandleMissionComplete(Mission mission)
    {
        if (!displayNewlyCompleted) return;
        // Stopping earlier coroutines lets a new result replace the one on screen and restart the
        // countdown, so an older timer cannot hide the new message early.
        StopAllCoroutines();
        StartCoroutine(DisplayCr(mission, " Completed", Color.white));
    }

    void HandleMissionAlreadyComplete(Mission mission)
    {
        if (!displayAlreadyCompleted) return;
        StopAllCoroutines();
        StartCoroutine(DisplayCr(mission, " Already Completed", Color.grey));
    }

    void HandleMissionNotFound(string missionId)
    {
        if (!displayNotFound) return;
        StopAllCoroutines();
        StartCoroutine(DisplayCr(missionId + " not found", Color.red));
    }

    IEnumerator DisplayCr(Mission mission, string additionalText, Color color)
    {
        canvas.enabled = true;
        missionBgImage.color = color;
        idText.text = mission.missionSO.id + additionalText;
        internalDescriptionText.text = mission.missionSO.internalDescription;

        // The wait uses real time, so the message hides on schedule even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(displayTime);
        canvas.enabled = false;
    }

    IEnumerator DisplayCr(string text, Color color)
    {
        canvas.enabled = true;
        missionBgImage.color = color;
        idText.text = text;
        internalDescriptionText.text = "";

        yield return new WaitForSecondsRealtime(displayTime);
        canvas.enabled = false;
    }
}
