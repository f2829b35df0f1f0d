/*
 * Labels a save-file button with a dialogue line, the slot number counted from one, and the save's
 * progress percentage, all upper-cased. It refreshes on enable, on start, and when dialogue is
 * added or progress is loaded. Each refresh waits for the dialogue runner to be ready.
 * GetPercentageProgress is static and needs no instance.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using Yarn.Unity;

public class SaveFileText : MonoBehaviour
{
    public string saveFileNodeName;
    public GenericButton saveFileButton;
    TextMeshProUGUI _text;

    void Awake()
    {
        _text = GetComponent<TextMeshProUGUI>();
    }

    void OnEnable()
    {
        DialogueRunner.OnAdd += UpdateText;
        ProgressLoaderSaver.OnLoadProgress += UpdateText;
        UpdateText();
    }

    void OnDisable()
    {
        DialogueRunner.OnAdd -= UpdateText;
        ProgressLoaderSaver.OnLoadProgress -= UpdateText;
    }

    void Start()
    {
        UpdateText();
    }

    void UpdateText()
    {
        StopAllCoroutines();
        StartCoroutine(UpdateTextCr());
    }

    IEnumerator UpdateTextCr()
    {
        yield return new WaitUntil(() => DialogueElk.instance && DialogueElk.instance.dialogueRunner && DialogueElk.instance.dialogueRunner.isReady);

        if (DialogueElk.instance.dialogueRunner.NodeExists(saveFileNodeName))
        {
            float percentageProgress = GetPercentageProgress(saveFileButton.saveFileNum);
            // Example: slot 0 at 42.3% gives the line followed by " 1 (43%)". CeilToInt rounds any
            // part of a percent up.
            string line = DialogueElk.instance.GetLineFromNodeName(saveFileNodeName) + " " + (saveFileButton.saveFileNum + 1) + " (" + Mathf.CeilToInt(percentageProgress).ToString("0") + "%)";
            line = line.ToUpperInvariant();
            _text.text = line;
        }
    }

    public static float GetPercentageProgress(int saveFileNum)
    {
        int chapterNum = ProgressLoaderSaver.progresses[saveFileNum].chapterNum;
        int snapshotNum = ProgressLoaderSaver.progresses[saveFileNum].snapshotNum;
        int positionInSnapshots = SnapshotManager.instance.snapshotTimeline.GetSnapshotAbsolutePosition(chapterNum, snapshotNum);
        int totalSnapshots = SnapshotManager.instance.snapshotTimeline.totalSnapshotCount;
        // The final snapshot is pushed one past the end so that reaching it shows 100%. With 10
        // snapshots, position 9 becomes 10 and reports 100% instead of 90%, while position 8 still
        // reports 80%.
        if (positionInSnapshots == totalSnapshots - 1)
        {
            positionInSnapshots += 1;
        }
        return 100f * positionInSnapshots / totalSnapshots;
    }
}
