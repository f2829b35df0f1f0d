/*
 * Saves, loads and deletes a byte buffer, reporting each outcome through optional success
 * callbacks and error callbacks that receive a string.
 */
using System;

public interface IFileHandler
{
    void SaveData(byte[] data, Action onSuccesCallback = null, Action<string> onErrorCallback = null);
    void InitializeAndLoad(Action<byte[]> onSuccesCallback = null, Action<string> onErrorCallback = null);
    void Destroy(Action onSuccesCallback = null, Action<string> onErrorCallback = null);
}
