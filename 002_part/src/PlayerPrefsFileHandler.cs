using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class PlayerPrefsFileHandler : MonoBehaviour, IFileHandler
{
    // --- Methods -------------------------------------------

    public void InitializeAndLoad(Action<byte[]> onSuccesCallback = null, Action<string> onErrorCallback = null)
    {
        // Get our data
        string dataString = PlayerPrefs.GetString("savedData", String.Empty);

        // Convert to a byte array and return it
        byte[] byteArray = Convert.FromBase64String(dataString);
        
        // Update old-format data (only on mac)
        if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) && PlayerPrefs.HasKey("Progress"))
        {
            PlayerPrefsManager.SetString("Progress", PlayerPrefs.GetString("Progress"));
            PlayerPrefsManager.SetString("Progress2", PlayerPrefs.GetString("Progress2"));
            PlayerPrefsManager.SetString("Progress3", PlayerPrefs.GetString("Progress3"));
            PlayerPrefsManager.SetInt("language", PlayerPrefs.GetInt("language"));
            byteArray = PlayerPrefsManager.GetSerializedData();
        }

        onSuccesCallback?.Invoke(byteArray);
    }

    public void SaveData(byte[] data, Action onSuccesCallback = null, Action<string> onErrorCallback = null)
    {
        // Convert the byte array to a string and save it
        PlayerPrefs.SetString("savedData", Convert.ToBase64String(data));

        // Call save callback since there can't be any errors
        onSuccesCallback?.Invoke();
    }

    public void Destroy(Action onSuccesCallback = null, Action<string> onErrorCallback = null)
    {
        // Nothing to do for this script
        onSuccesCallback?.Invoke();
    }
}
