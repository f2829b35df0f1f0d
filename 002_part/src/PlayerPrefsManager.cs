/*
 * Keeps save values as in-memory dictionaries of ints, floats and strings behind a static
 * PlayerPrefs-style API, and moves them to and from an IFileHandler as one byte array.
 * InitializeAndLoad must run first: it sets the instance and handler and loads the file. On
 * Windows it also merges a save found at an older location, and when no data exists it converts
 * the old PlayerPrefs data and writes it out. Every load passes through SetSerializedData, which
 * replaces the dictionaries, sets DataLoaded and raises OnDataLoaded. Save runs a coroutine that
 * shows the SaveIcon until one animation has played, then hands GetSerializedData's bytes to the
 * handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour 
{
    /// <summary>
    /// One dictionary per value type. The same key may sit in more than one of them, and
    /// GetSerializedData writes them in the order int, float, string.
    /// </summary>
    [Serializable]
    class PlayerPrefsData
    {
        public Dictionary<string, int> SavedInt = new Dictionary<string, int>();
        public Dictionary<string, float> SavedFloat = new Dictionary<string, float>();
        public Dictionary<string, string> SavedString = new Dictionary<string, string>();
    }
    /// <summary>
    /// Single store shared by every static getter and setter; the merge path swaps it for a fresh
    /// instance while combining two saves.
    /// </summary>
    private static PlayerPrefsData _data = new PlayerPrefsData();

    public static bool debug = false;

    /// <summary>
    /// Set by InitializeAndLoad; Save starts its coroutine on this object, so it needs this to be
    /// set.
    /// </summary>
    public static PlayerPrefsManager instance;
    /// <summary>
    /// Assigned only in InitializeAndLoad, always to the FileIoFileHandler. The PlayerPrefs handler
    /// is used for a one-off load and never becomes this property.
    /// </summary>
    public static IFileHandler FileHandler { get; private set; }

    public GameObject fileIoFileHandlerObj;
    public GameObject playerPrefsFileHandlerObj;
    public GameObject switchFileHandlerObj;
    public GameObject stadiaFileHandlerObj;
    public GameObject SteamFileIoFileHandlerObj;

    /// <summary>
    /// Raised at the end of each SetSerializedData call. The merge path detaches it during the
    /// intermediate loads so subscribers see only the final merged data.
    /// </summary>
    public static event Action OnDataLoaded;
    public static bool DataLoaded { get; private set; }

    public void InitializeAndLoad(Action onSuccesCallback = null, Action<string> onErrorCallback = null, bool debug = false)
    {
        instance = this;
        PlayerPrefsManager.debug = debug;

        bool steamFileIoHandler = false;

        // Load old PlayerPrefs data if a new new save file could not be loaded/does not exist.
        // This is only to ensure backwards compatibility.
        bool hasConvertedFromPlayerPref = false;

        // Path of the older save, in a folder beside the parent of persistentDataPath; it is
        // joined with backslashes and only checked on Windows players and the editor.
        string alternativeFilePath = Directory.GetParent(Application.persistentDataPath).FullName + "\\Welcome to Elk 2020_09_15 1.04\\Save"
            + ".elk";

        // Keys of the three progress slots that the merge keeps at their furthest value instead of
        // taking the current save's.
        string[] progressNames = { "Progress", "Progress2", "Progress3" };
        string furthestProgress1 = "";
        string furthestProgress2 = "";
        string furthestProgress3 = "";

        FileIoFileHandler fileIoFileHandler = fileIoFileHandlerObj.GetComponent<FileIoFileHandler>();
        FileHandler = fileIoFileHandler;

        if (debug) Debug.Log("Initializing and loading FileHandler " + FileHandler.GetType().Name);
        // The success callback picks one of three paths: merge an older file, convert old
        // PlayerPrefs data when the loaded data is empty, or pass the data to OnFileLoaded as is.
        FileHandler.InitializeAndLoad(data => 
        {
            // With FileHandler assigned as above, this test passes on each successful load.
            if (FileHandler is FileIoFileHandler || steamFileIoHandler)
            {
                if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                {

                    if (File.Exists(alternativeFilePath))
                    {
                        // Initialize and load everything as normal, but also init + load the old monobehaviour to acquire the old save data.
                        // This has to be done without loosing the current data (I think)
                        var playerPrefsOnSuccesCallback = OnDataLoaded;
                        // Subscribers are detached so loading the current save does not announce
                        // data that is about to be merged; they are put back right after.
                        OnDataLoaded = null;
                        
                        SetSerializedData(data);
                        
                        OnDataLoaded = playerPrefsOnSuccesCallback;
                        // The merge is not finished yet, so DataLoaded goes back to false; the
                        // final round-trip through SetSerializedData sets it again.
                        DataLoaded = false;
                        // Progress of the current save, kept in captured locals for comparison
                        // once the older file is loaded.
                        furthestProgress1 = GetString(progressNames[0], "");
                        furthestProgress2 = GetString(progressNames[1], "");
                        furthestProgress3 = GetString(progressNames[2], "");
                        
                        Debug.Log($"A save file was found at the wrong location. Will convert if file progress is further.");
                        
                        // Loads the older file; the current save's keys then go over its data, and
                        // the three progress entries keep the furthest.
                        fileIoFileHandler.InitializeAndLoad(newData =>
                        {
                            var saveOnSuccesCallback = OnDataLoaded;
                            OnDataLoaded = null;
                            
                            // The current save is set aside and the older file goes into a fresh
                            // store, so the two stay apart until the merge below.
                            PlayerPrefsData currentData = _data;
                            _data = new PlayerPrefsData();
                            SetSerializedData(newData);
                            
                            // Subscribers are restored here but notified only by the byte
                            // round-trip after the merge, which also sets DataLoaded back to true.
                            OnDataLoaded = saveOnSuccesCallback;
                            DataLoaded = false;
                            string newDataStr1 = GetString(progressNames[0], "");
                            string newDataStr2 = GetString(progressNames[1], "");
                            string newDataStr3 = GetString(progressNames[2], "");
                            // The current save's entries overwrite the older file's for every
                            // shared key, and keys found only in the older file survive. This also
                            // overwrites the progress keys, which is why the older values were
                            // read first.
                            foreach (var kv in currentData.SavedInt) _data.SavedInt[kv.Key] = kv.Value;
                            foreach (var kv in currentData.SavedFloat) _data.SavedFloat[kv.Key] = kv.Value;
                            foreach (var kv in currentData.SavedString) _data.SavedString[kv.Key] = kv.Value;
                            
                            // Example: the current slot ranks 205 (chapter 2, snapshot 5) and the
                            // older file's 310, so the older file's string is kept; on a tie the
                            // current one stays.
                            furthestProgress1 = GetFurthestProgress(furthestProgress1, newDataStr1);
                            furthestProgress2 = GetFurthestProgress(furthestProgress2, newDataStr2);
                            furthestProgress3 = GetFurthestProgress(furthestProgress3, newDataStr3);
                            
                            SetString(progressNames[0], furthestProgress1);
                            SetString(progressNames[1], furthestProgress2);
                            SetString(progressNames[2], furthestProgress3);
                            
                            // Now save the NEW data as this one -> In the new file location
                            SetSerializedData(GetSerializedData());
                            // The save coroutine is stepped to its end within this call rather
                            // than through StartCoroutine, so its yields, including the wait for
                            // the save icon, are passed over without waiting for frames.
                            IEnumerator saveRoutine = SaveCr();
                            while (saveRoutine.MoveNext()) { }
                            
                            // Rename the old file, replacing the backup an earlier migration left
                            File.Delete(alternativeFilePath + ".old");
                            // File.Move throws when the destination exists, so the delete must
                            // come first. Once the file is moved, later launches no longer find it
                            // and skip this merge.
                            File.Move(alternativeFilePath, alternativeFilePath + ".old");

                            onSuccesCallback?.Invoke();
                        }, error =>
                        {
                            Debug.LogError($"Initializing and load of FileHandler {FileHandler.GetType().Name} failed with message: {error}");
                            onErrorCallback?.Invoke($"Initializing and load of FileHandler {FileHandler.GetType().Name} failed with message: {error}");
                        }, alternativeFilePath);
                        // Returning keeps the outer load from also calling OnFileLoaded; the inner
                        // callback completes the load and reports success.
                        return;
                    }
                    else if (data.Length == 0 && !hasConvertedFromPlayerPref)
                    {
                        Debug.Log($"No save file was found, trying to convert from old player prefs system.");
                        // Set before the load so OnFileLoaded writes the converted data out, and
                        // so the conversion is attempted at most once per call.
                        hasConvertedFromPlayerPref = true;
                        var playerPrefFileHandler = playerPrefsFileHandlerObj.GetComponent<IFileHandler>();

                        // The PlayerPrefs handler's bytes go straight to OnFileLoaded. FileHandler
                        // stays the file handler, so the following save writes to the file.
                        playerPrefFileHandler.InitializeAndLoad(OnFileLoaded, error =>
                        {
                            Debug.LogError($"Initializing and load of FileHandler {FileHandler.GetType().Name} failed with message: {error}");
                            onErrorCallback?.Invoke($"Initializing and load of FileHandler {FileHandler.GetType().Name} failed with message: {error}");
                        });
                        return;
                    }
                }
                else if (data.Length == 0 && !hasConvertedFromPlayerPref)
                {
                    // Same conversion as the Windows branch, for platforms where no older file
                    // location is checked.
                    Debug.Log($"No save file was found, trying to convert from old player prefs system.");
                    hasConvertedFromPlayerPref = true;
                    var playerPrefFileHandler = playerPrefsFileHandlerObj.GetComponent<IFileHandler>();

                    playerPrefFileHandler.InitializeAndLoad(OnFileLoaded, error =>
                    {
                        Debug.LogError($"Initializing and load of FileHandler {FileHandler.GetType().Name} failed with message: {error}");
                        onErrorCallback?.Invoke($"Initializing and load of FileHandler {FileHandler.GetType().Name} failed with message: {error}");
                    });
                    return;
                }
            }

            // Plain path: data loaded from the file as is, including an empty result when no
            // conversion applies.
            OnFileLoaded(data);
        }, error => 
        {
            Debug.LogError($"Initializing and load of FileHandler {FileHandler.GetType().Name} failed with message: {error}");
            onErrorCallback?.Invoke($"Initializing and load of FileHandler {FileHandler.GetType().Name} failed with message: {error}");
        });

        // Shared end of the plain and conversion paths: it fills the store, writes a file only
        // after a PlayerPrefs conversion, then reports success.
        void OnFileLoaded(byte[] data)
        {
            SetSerializedData(data);

            if (hasConvertedFromPlayerPref)
            {
                // Save the data to a file
                IEnumerator saveRoutine = SaveCr();
                while (saveRoutine.MoveNext()) { }
            }

            onSuccesCallback?.Invoke();
        }

        // Keeps the left string unless the right one ranks strictly higher, so ties favour the
        // left argument.
        string GetFurthestProgress(string leftProgressString, string rightProgressString)
        {
            int leftProgress = GetProgressRank(leftProgressString);
            int rightProgress = GetProgressRank(rightProgressString);

            if (leftProgress < rightProgress)
            {
                return rightProgressString;
            }

            return leftProgressString;

        }

        // Parses a progress JSON string and ranks it as chapterNum * 100 + snapshotNum, e.g.
        // chapter 3, snapshot 7 gives 307; a null parse result ranks 0. Chapter order holds only
        // while snapshotNum stays below 100.
        int GetProgressRank(string progressString)
        {
            SaveDataPlaceholder data = JsonUtility.FromJson<SaveDataPlaceholder>(progressString);
            if (data == null)
                return 0; // if no data set it to 0
            return data.chapterNum * 100 + data.snapshotNum;
        }
    }

    /// <summary>
    /// Holds only the two fields the ranking needs; JsonUtility fills them from the progress JSON
    /// and leaves its other fields unread.
    /// </summary>
    [Serializable]
    class SaveDataPlaceholder
    {
        public int chapterNum = 0;
        public int snapshotNum = 0;
    }

    /// <summary>
    /// Calls the handler's Destroy when this component goes away; failures are only logged.
    /// </summary>
    void OnDestroy()
    {
        if (debug) Debug.Log($"Destroying FileHandler " + FileHandler.GetType().Name);
        FileHandler.Destroy(onErrorCallback: OnError);

        void OnError(string message)
        {
            Debug.LogError($"Destruction of FileHandler {FileHandler.GetType().Name} failed with message: {message}");
        }
    }

    /// <summary>
    /// The returned Coroutine can be yielded on to wait until the handler has reported success or
    /// error.
    /// </summary>
    public static Coroutine Save(Action<string> onErrorCallback = null)
    {
        return instance.StartCoroutine(SaveCr(onErrorCallback));
    }
    
    /// <summary>
    /// Data is serialized when SaveData is called, after the icon wait, so changes made during that
    /// wait are included. Success and error both end the wait, so the icon is hidden either way,
    /// and errors go only to the log and onErrorCallback.
    /// </summary>
    static IEnumerator SaveCr(Action<string> onErrorCallback = null)
    {
        if (debug) Debug.Log("Saving using FileHandler " + FileHandler.GetType().Name);
        SaveIcon.instance.Show();
        yield return new WaitUntil(() => SaveIcon.instance.HasShownOneAnimation);

        bool canContinue = false;

        FileHandler.SaveData(GetSerializedData(), () =>
        {
            canContinue = true;
        }, message =>
        {
            Debug.LogError($"Saving using {FileHandler.GetType().Name} failed with message: {message}");
            onErrorCallback?.Invoke($"Saving using {FileHandler.GetType().Name} failed with message: {message}");
            canContinue = true;
        });

        // Polls once per frame until the handler calls back.
        while(!canContinue)
        {
            yield return null;
        }

        SaveIcon.instance.Hide();
    }

    #region Actual PlayerPref wrappers methods
    /// <summary>
    /// Like every accessor below, this writes even before initialization; the instance check only
    /// logs.
    /// </summary>
    public static void SetFloat(string key, float value)
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        _data.SavedFloat[key] = value;
    }

    public static void SetInt(string key, int value)
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        _data.SavedInt[key] = value;
    }

    public static void SetString(string key, string value)
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        _data.SavedString[key] = value;
    }

    /// <summary>
    /// Stores the texture as a base64 PNG under key, plus its size and pixels-per-unit under
    /// suffixed keys. For example, key "icon" also fills "icon_height", "icon_width" and
    /// "icon_ppu", and GetSprite reads the same four keys back.
    /// </summary>
    public static void SetSprite(string key, Sprite value)
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        SetInt(key + "_height", value.texture.height);
        SetInt(key + "_width", value.texture.width);
        SetFloat(key + "_ppu", value.pixelsPerUnit);
        byte[] bytes = value.texture.EncodeToPNG();
        SetString(key, System.Convert.ToBase64String(bytes));
    }
    #endregion

    #region Actual PlayerPref getter methods
    /// <summary>
    /// A missing key gives defaultValue. The int, float and string stores are separate, so a key
    /// set with SetInt is not found here.
    /// </summary>
    public static float GetFloat(string key, float defaultValue = 0)
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        if (_data.SavedFloat.TryGetValue(key, out float val))
        {
            return val;
        }
        return defaultValue;
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        if (_data.SavedInt.TryGetValue(key, out int val))
        {
            return val;
        }
        return defaultValue;
    }

    public static string GetString(string key, string defaultValue = "")
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        if (_data.SavedString.TryGetValue(key, out string val))
        {
            return val;
        }
        return defaultValue;
    }

    /// <summary>
    /// A key never stored gives defaultValue. Missing size values default to 8. LoadImage resizes
    /// the texture to the PNG, so the stored width and height must match it for the rect to fit.
    /// </summary>
    public static Sprite GetSprite(string key, Sprite defaultValue = null)
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        // HasKey checks all three stores, not only the string store that holds the PNG.
        if (!HasKey(key))
            return defaultValue;

        int height = GetInt(key + "_height", 8);
        int width = GetInt(key + "_width", 8);
        float ppu = GetFloat(key + "_ppu", 8);

        // Convert.FromBase64String throws FormatException if the stored string is not valid
        // base64.
        byte[] bytes = System.Convert.FromBase64String(GetString(key, ""));
        var spriteTexture = new Texture2D(width, height);
        spriteTexture.LoadImage(bytes);
        
        // Create a Rect the size of the texture, in Unity the origin is bottom left
        Rect rect = new Rect(Vector2.zero, new Vector2(width, height));
        
        // Finally create the sprite and save it
        return Sprite.Create(spriteTexture, rect, new Vector2(0.5f, 0.5f), ppu);
    }
    #endregion

    #region Various methods fo dealing with data as a whole
    /// <summary> Determines whether target key already has been stored. </summary>
    public static bool HasKey(string key)
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        if (_data.SavedFloat.ContainsKey(key))
            return true;
        if (_data.SavedInt.ContainsKey(key))
            return true;
        if (_data.SavedString.ContainsKey(key))
            return true;

        return false;
    }

    /// <summary>
    /// Clears the in-memory store only; the file changes at the next Save.
    /// </summary>
    public static void DeleteAll()
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        _data.SavedInt.Clear();
        _data.SavedFloat.Clear();
        _data.SavedString.Clear();
    }

    /// <summary>
    /// Removes the key from every store it appears in.
    /// </summary>
    public static void DeleteKey(string keyToDel)
    {
        if (instance == null)
        {
            Debug.LogError("Data was updated or read in PlayerPrefsManager, but it has not yet been initialized.");
        }

        if (_data.SavedInt.ContainsKey(keyToDel))
            _data.SavedInt.Remove(keyToDel);
        if (_data.SavedFloat.ContainsKey(keyToDel))
            _data.SavedFloat.Remove(keyToDel);
        if (_data.SavedString.ContainsKey(keyToDel))
            _data.SavedString.Remove(keyToDel);
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Layout: three Int32 counts (ints, floats, strings), then each entry as a length-prefixed
    /// UTF-8 key written by BinaryWriter, followed by its value. Example: a single int "a" = 5
    /// gives 12 count bytes, then 0x01, 'a' and 4 value bytes, 18 bytes in all.
    /// </summary>
    public static byte[] GetSerializedData()
    {
        byte[] serializedData;

        using (MemoryStream stream = new MemoryStream())
        {
            BinaryWriter writer = new BinaryWriter(stream);

            // Write counts!!
            writer.Write(_data.SavedInt.Count);
            writer.Write(_data.SavedFloat.Count);
            writer.Write(_data.SavedString.Count);

            foreach (KeyValuePair<string, int> kv in _data.SavedInt)
            {
                writer.Write(kv.Key);
                writer.Write(kv.Value);
            }
            foreach (KeyValuePair<string, float> kv in _data.SavedFloat)
            {
                writer.Write(kv.Key);
                writer.Write(kv.Value);
            }
            foreach (KeyValuePair<string, string> kv in _data.SavedString)
            {
                writer.Write(kv.Key);
                writer.Write(kv.Value);
            }

            // Close the stream before returning the serialized data!
            stream.Close();
            // GetBuffer returns the stream's whole backing array, which can be longer than the
            // bytes written. SetSerializedData reads only as many entries as the counts say, so
            // any trailing bytes are not read.
            serializedData = stream.GetBuffer();
        }

        return serializedData;
    }

    /// <summary>
    /// Replaces the store rather than merging into it, and reads must follow the writer's order
    /// exactly. A truncated array makes BinaryReader throw EndOfStreamException, leaving only the
    /// entries read so far and DataLoaded unchanged.
    /// </summary>
    static void SetSerializedData(byte[] serializedData)
    {
        // Clear the current data
        _data.SavedInt.Clear();
        _data.SavedFloat.Clear();
        _data.SavedString.Clear();

        // Check if data is empty 
        if (serializedData == null || serializedData.Length == 0)
        {
            // Make sure to also invoke the event, such that 'DataLoaded' is set to true.
            // This is not optimal, but this clear is in case of a new/different platform maybe not already having any saved data
            // and we want to guarantee that 'DataLoaded' is always true after loading data, even if no data is available.
            if (debug) Debug.LogWarning("Setting serialized data to empty (cleared).");
            DataLoaded = true;
            OnDataLoaded?.Invoke();
            return;
        }

        using (MemoryStream stream = new MemoryStream(serializedData))
        {
            BinaryReader reader = new BinaryReader(stream);

            // read counts!
            int intCount = reader.ReadInt32();
            int floatCount = reader.ReadInt32();
            int stringCount = reader.ReadInt32();

            // Read ints
            for (int i = 0; i < intCount; i++)
            {
                // C# evaluates the indexer argument before the right-hand side, so the key is read
                // before its value, as written. A key repeated within one section keeps its last
                // value.
                _data.SavedInt[reader.ReadString()] = reader.ReadInt32();
            }
            // Read floats
            for (int i = 0; i < floatCount; i++)
            {
                _data.SavedFloat[reader.ReadString()] = reader.ReadSingle();
            }
            // Read strings
            for (int i = 0; i < stringCount; i++)
            {
                _data.SavedString[reader.ReadString()] = reader.ReadString();
            }
        }

        if (debug) Debug.Log("Serial data set.");

        DataLoaded = true;
        OnDataLoaded?.Invoke();
    }
    #endregion
}
