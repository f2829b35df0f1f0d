using System;
using System.IO;
using UnityEngine;

public class FileIoFileHandler : MonoBehaviour, IFileHandler
{
    // --- Variables -----------------------------------------
    
    private string _filePath = string.Empty;

    // --- Methods -------------------------------------------

    public void InitializeAndLoad(Action<byte[]> onSuccesCallback = null, Action<string> onErrorCallback = null)
    {
        InitializeAndLoad(onSuccesCallback, onErrorCallback, null);
    }

    public void InitializeAndLoad(Action<byte[]> onSuccesCallback = null, Action<string> onErrorCallback = null,
        string overrideFilePath = null)
    {
        // A given path is used only for loading; SaveData always writes to the default path.
        if (overrideFilePath != null)
        {
            _filePath = overrideFilePath;
        }
        else
        {
            // The path where we want to store our save
            _filePath = Application.persistentDataPath + "/Save.elk";
        }

        if (File.Exists(_filePath))
        {
            // The success callback fires only after a full read. On failure, only the error
            // callback is called.
            bool succesfullyLoaded = false;
            var data = new byte[0];

            // Read our save file and convert it to a byte array
            try
            {
                data = File.ReadAllBytes(_filePath);
                succesfullyLoaded = true;
            }
            catch (Exception e)
            {
                onErrorCallback?.Invoke($"Could not read save file at {_filePath}. Exception: {e.Message}");
            }

            // Give the data to the save manager
            if (succesfullyLoaded) onSuccesCallback?.Invoke(data);
        }
        // Else, there is no save
        else
            onSuccesCallback?.Invoke(new byte[0]);
    }

    public void SaveData(byte[] data, Action onSuccesCallback = null, Action<string> onErrorCallback = null)
    {
        // The path where we want to store our save
        _filePath = Application.persistentDataPath + "/Save.elk";

        // Save the given data where we store our save
        try
        {
            // WriteAllBytes replaces the whole file. Success is reported only after the write
            // returns.
            File.WriteAllBytes(_filePath, data);
            onSuccesCallback?.Invoke();
        }
        catch (Exception e)
        {
            onErrorCallback?.Invoke($"Could not write save file at {_filePath}. Exception: {e.Message}");
        }
    }

    public void Destroy(Action onSuccesCallback = null, Action<string> onErrorCallback = null)
    {
        // Nothing to do for this script
        onSuccesCallback?.Invoke();
    }
}
