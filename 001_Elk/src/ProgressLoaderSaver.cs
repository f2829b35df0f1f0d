using System;
using System.Collections.Generic;
using UnityEngine;
using Yarn;

/// <summary>
/// Keeps the story progress of three save slots (snapshot position and Yarn variables) as JSON in
/// PlayerPrefsManager under "Progress", "Progress2" and "Progress3", and which slot is in use.
/// </summary>
public class ProgressLoaderSaver : MonoBehaviour
{
    /// <summary>
    /// A Yarn variable as saved: its type and its value as text.
    /// </summary>
    [Serializable]
    public class SavedVariable
    {
        public Value.Type type;
        public string value;

        public SavedVariable() { }

        public SavedVariable(Value variable)
        {
            type = variable.type;
            value = variable.AsString;
        }

        public Value GetYarnVariable()
        {
            switch (type)
            {
                case Value.Type.Number:
                    float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float number);
                    return new Value(number);
                case Value.Type.Bool:
                    return new Value(value == "True" || value == "true");
                case Value.Type.String:
                    return new Value(value);
                default:
                    return Value.NULL;
            }
        }
    }

    [Serializable]
    public class Progress
    {
        public bool isNew = true;
        public int chapterNum;
        public int snapshotNum;
        public string[] yarnVariableNames = new string[0];
        public SavedVariable[] yarnVariables = new SavedVariable[0];
    }

    private static readonly string[] ProgressKeys = { "Progress", "Progress2", "Progress3" };
    private const string SaveFileKey = "CurrentSaveFile";

    public static ProgressLoaderSaver instance;
    public static bool isNewGame = true;
    public static int currentSaveFile;
    public static Action OnLoadProgress;
    public static Progress progress = new Progress();
    public static Progress[] progresses = { new Progress(), new Progress(), new Progress() };

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Reads every slot, makes the current slot's progress the current one and moves the story timeline to it.
    /// </summary>
    public void LoadSaveFileProgress()
    {
        currentSaveFile = ReadCurrentSaveFile();
        for (int i = 0; i < ProgressKeys.Length; i++)
        {
            progresses[i] = JsonUtility.FromJson<Progress>(PlayerPrefsManager.GetString(ProgressKeys[i], "")) ?? new Progress();
        }

        progress = progresses[currentSaveFile];
        isNewGame = progress.isNew;

        if (SnapshotManager.instance)
        {
            SnapshotManager.instance.SetProgressPosition(progress.chapterNum, progress.snapshotNum);
        }

        OnLoadProgress?.Invoke();
    }

    /// <summary>
    /// Stores the current snapshot position and Yarn variables in the current slot and saves to disk.
    /// </summary>
    public void SetSavePoint()
    {
        var timeline = SnapshotManager.instance.snapshotTimeline;
        // The slot in use is the stored one, also when the game was started without reading the save files.
        currentSaveFile = ReadCurrentSaveFile();
        progress = progresses[currentSaveFile];
        progress.isNew = false;
        progress.chapterNum = timeline.currentChapterIndex;
        progress.snapshotNum = timeline.currentChapter.currentSnapshotIndex;

        var names = new List<string>();
        var values = new List<SavedVariable>();
        foreach (var variable in VariableStorageElk.instance.variables)
        {
            names.Add(variable.Key);
            values.Add(new SavedVariable(variable.Value));
        }
        progress.yarnVariableNames = names.ToArray();
        progress.yarnVariables = values.ToArray();

        progresses[currentSaveFile] = progress;
        isNewGame = false;
        PlayerPrefsManager.SetString(ProgressKeys[currentSaveFile], JsonUtility.ToJson(progress));
        PlayerPrefsManager.Save();
    }

    private static int ReadCurrentSaveFile()
    {
        return Mathf.Clamp(PlayerPrefsManager.GetInt(SaveFileKey, 0), 0, ProgressKeys.Length - 1);
    }

    public void ResetAllProgress()
    {
        foreach (var key in ProgressKeys)
        {
            PlayerPrefsManager.DeleteKey(key);
        }
        LoadSaveFileProgress();
    }

    public void ClearSaveFile(int saveFileNum)
    {
        PlayerPrefsManager.DeleteKey(ProgressKeys[saveFileNum]);
    }

    public void SetSaveFileAndLoad(int saveFileNum)
    {
        PlayerPrefsManager.SetInt(SaveFileKey, saveFileNum);
        LoadSaveFileProgress();
    }
}
