using System;
using System.Collections.Generic;
using System.Linq;
using AK.Wwise;
using Sirenix.OdinInspector;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Static front for the Wwise sound engine. Only the last Audio to run Awake is used, and calls
/// that post on the main object do nothing until one exists.
/// </summary>
public class Audio : MonoBehaviour
{
    #region Debug

    public bool debugRtpc;
    public bool debugEvents;
    public bool debugState;
    public bool debugSwitch;
    public bool debugCues;
    public bool debugExclusiveEvent;
    public bool debugSoundBank;

    /// <summary>
    /// Static copies of the inspector flags so the static methods can read them; they are set only
    /// in Awake.
    /// </summary>
    private static bool DEBUG_RTPC;
    private static bool DEBUG_EVENTS;
    private static bool DEBUG_STATE;
    private static bool DEBUG_SWITCH;
    private static bool DEBUG_CUES;
    private static bool DEBUG_EXCLUSIVE_EVENT;
    private static bool DEBUG_SOUNDBANK;

    #endregion

    #region SoundBank

    /// <summary>
    /// Static, so it outlives scenes; a bank counts as loaded when its Id matches an entry here.
    /// </summary>
    public static List<SoundBankLoad> loadedSoundBanks { get; private set; } = new List<SoundBankLoad>();

    #endregion

    #region Callback events

    /// <summary>
    /// Raised from the Wwise callback for each music user cue, passing the cue name.
    /// </summary>
    public static Action<string> OnCustomCue;

    public static string latestCustomCue { get; private set; }
    public static uint latestExitCue { get; private set; }

    #endregion

    #region Member variables

    private static Audio _instance;

    private static bool _isMusicPlaying = false;

    /// <summary>
    /// Shared scratch buffer for IsEventPlayingOnGameObject; at most 50 playing IDs are looked at
    /// per check.
    /// </summary>
    private static uint[] playingIds = new uint[50];

    /// <summary>
    /// Throws if no Audio has run Awake, since _instance is still null.
    /// </summary>
    public static GameObject staticGameObject => _instance.gameObject;

    #endregion

    #region MonoBehaviour

    // Protected / Private methods -----------------------------------------------------

    private void Awake()
    {
        _instance = this;
        DEBUG_RTPC = debugRtpc;
        DEBUG_EVENTS = debugEvents;
        DEBUG_STATE = debugState;
        DEBUG_SWITCH = debugSwitch;
        DEBUG_CUES = debugCues;
        DEBUG_EXCLUSIVE_EVENT = debugExclusiveEvent;
        DEBUG_SOUNDBANK = debugSoundBank;
    }

    #endregion

    /// <summary>
    /// Call this when starting a scene with cues.
    /// </summary>
    public static void ResetCues()
    {
        // Clears what the last scene left, so a cue check does not match an old cue or playing ID.
        latestCustomCue = "";
        latestExitCue = 0;
    }

    /// <summary>
    /// Global way of calling AkSoundEngine.StopAll.
    /// </summary>
    public static void StopAll()
    {
        AkSoundEngine.StopAll();
    }

    /// <summary>
    /// Turns music on/off (automatically remembers so you don't need to)
    /// </summary>
    public static void SetMusic(bool turnOn)
    {
        // Skips posting when the remembered state already matches, so repeat calls don't restart
        // or stop the music twice. The flag tracks calls only, so StopAll does not reset it.
        if (turnOn == _isMusicPlaying) return; // In desired state already, don't play.
        if (!_instance) return;

        if (turnOn)
        {
            Event("ms_start");
        }
        else
        {
            Event("ms_stop");
        }

        // Set only when an Audio instance posted the event.
        _isMusicPlaying = turnOn;
    }

    /// <summary>
    /// Plays a list of events
    /// </summary>
    public static void Events(string[] eventNames)
    {
        if (eventNames == null)
            return;

        for (int i = 0; i < eventNames.Length; i++)
        {
            Event(eventNames[i]);
        }
    }
    
    public static void EventsExclusive(string[] eventNames)
    {
        if (eventNames == null)
            return;

        for (int i = 0; i < eventNames.Length; i++)
        {
            EventExclusive(eventNames[i]);
        }
    }

    /// <summary>
    /// Posts an event on our main Audio object.
    /// </summary>
    public static void Event(string eventName)
    {
        // Unity's overloaded bool is false for a destroyed object too, so this also skips after
        // the Audio object is gone.
        if (!_instance) return;

        Event(eventName, _instance.gameObject);
    }

    /// <summary>
    /// Posts an event on our main Audio object, only once.
    /// </summary>
    public static void EventExclusive(string eventName)
    {
        if (!_instance) return;

        Event(eventName, _instance.gameObject, true);
    }

    /// <summary>
    /// Posts an event on our main Audio object with a callback.
    /// </summary>
    public static uint EventCallback(string eventName)
    {
        // 0 means no event was posted, both here and when the name is empty.
        if (!_instance) return 0;

        return EventCallback(eventName, _instance.gameObject);
    }

    /// <summary>
    /// Posts an event on an specific GameObject. 
    /// </summary>
    public static void Event(string eventName, GameObject go, bool isExclusive = false)
    {
        if (eventName == "" || eventName == null)
        {
            if (DEBUG_EVENTS)
                Debug.LogFormat(go, "Empty audio event.");

            return;
        }

        // An exclusive post is dropped while the same event is still playing on this object; other
        // objects don't count.
        if (isExclusive && IsEventPlayingOnGameObject(eventName, go))
        {
            if (DEBUG_EVENTS)
                Debug.LogFormat(go, "Event {0} already playig", eventName);

            return;
        }
        uint playingId = AkSoundEngine.PostEvent(eventName, go);

        if (DEBUG_EVENTS)
            Debug.LogFormat(go, "Event {0} with playId: {1} and exclusiveness: {2}", eventName, playingId, isExclusive);
    }

    /// <summary>
    /// Posts event on an specific GameObject with a callback.
    /// </summary>
    public static uint EventCallback(string eventName, GameObject go)
    {
        if (eventName == "" || eventName == null)
        {
            if (DEBUG_EVENTS)
                Debug.LogFormat(go, "Empty audio event with callback.");

            return 0;
        }

        if (DEBUG_EVENTS)
            Debug.LogFormat(go, "Event with callback {0}", eventName);

        // Source play position is enabled so GetEventPlayPosition works on the returned ID. User
        // cues and end-of-event go to HandleCallback. The random cookie is not read by
        // HandleCallback.
        return AkSoundEngine.PostEvent(eventName, go, (uint) AkCallbackType.AK_EnableGetSourcePlayPosition |
            (uint) AkCallbackType.AK_MusicSyncUserCue | (uint) AkCallbackType.AK_EndOfEvent, HandleCallback, UnityEngine.Random.value);
    }

    /// <summary>
    /// Posts a switch on our main Audio object.
    /// </summary>
    public static void Switch(string switchGroup, string switchState)
    {
        if (!_instance) return;

        Switch(switchGroup, switchState, _instance.gameObject);
    }

    /// <summary>
    /// Posts a switch on an specific GameObject.
    /// </summary>
    public static void Switch(string switchGroup, string switchState, GameObject go)
    {
        // Both group and state must be non-empty, or nothing is sent.
        if (switchGroup == "" || switchGroup == null || switchState == "" || switchState == null)
        {
            if (DEBUG_SWITCH)
                Debug.LogFormat("Empty switch {0} = {1}", switchGroup, switchState);
            return;
        }

        if (DEBUG_SWITCH)
            Debug.LogFormat("Switch {0} = {1}", switchGroup, switchState);

        AkSoundEngine.SetSwitch(switchGroup, switchState, go);
    }

    /// <summary>
    /// Posts a state.
    /// </summary>
    public static void State(string stateGroup, string state)
    {
        if (stateGroup == "" || stateGroup == null || state == "" || state == null)
        {
            if (DEBUG_STATE)
                Debug.LogFormat("Empty state {0} = {1}", stateGroup, state);
            return;
        }

        if (DEBUG_STATE)
            Debug.LogFormat("State {0} = {1}", stateGroup, state);

        AkSoundEngine.SetState(stateGroup, state);
    }

    /// <summary>
    /// Posts an RTPC. Global.
    /// </summary>
    public static void Rtpc(string rtpcName, float rtpcValue)
    {
        if (rtpcName == "" || rtpcName == null)
        {
            if (DEBUG_RTPC)
                Debug.LogFormat("Empty RTPC {0} = {1}", rtpcName, rtpcValue);
            return;
        }

        if (DEBUG_RTPC)
            Debug.LogFormat("RTPC {0} = {1}", rtpcName, rtpcValue);
        
        AkSoundEngine.SetRTPCValue (rtpcName, rtpcValue);
    }

    /// <summary>
    /// Looks up the time position of an instanceID
    /// </summary>
    public static float GetEventPlayPosition(uint playingId)
    {
        int timeMs;
        AkSoundEngine.GetSourcePlayPosition(playingId, out timeMs);

        // The engine reports whole milliseconds; for example 2500 ms becomes 2.5 seconds.
        return timeMs / 1000f;
    }

    // Protected / Private methods -----------------------------------------------------

    /// <summary>
    /// Event Callback handler (for music sync etc)
    /// </summary>
    static void HandleCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info)
    {
        if (DEBUG_CUES)
            Debug.LogFormat("Event Callback");

        switch (in_type)
        {
            // Stores the ID of the event that just ended, so a caller can compare it with the ID
            // from EventCallback to see that its event finished.
            case AkCallbackType.AK_EndOfEvent:
                {
                    var info = (AkEventCallbackInfo)in_info;

                    if (DEBUG_CUES)
                        Debug.LogFormat("Exit Cue {0}", info.playingID);

                    latestExitCue = info.playingID;
                }
                break;

            case AkCallbackType.AK_MusicSyncUserCue:
                {
                    var info = (AkMusicSyncCallbackInfo)in_info;

                    if (DEBUG_CUES)
                        Debug.LogFormat("Custom Cue {0}", info.userCueName);

                    // Stored before invoking, so handlers and later readers see the same cue name.
                    latestCustomCue = info.userCueName;

                    OnCustomCue?.Invoke(latestCustomCue);
                }
                break;
        }
    }

    /// <summary>
    /// Checks if a particular event is active on a specific GameObject.
    /// </summary>
    public static bool IsEventPlayingOnGameObject(string eventName, GameObject go)
    {
        uint eventId = AkSoundEngine.GetIDFromString(eventName);

        if (DEBUG_EXCLUSIVE_EVENT)
            Debug.LogFormat("Testing exclusive event {0} with eventId {1}", eventName, eventId);

        // In: buffer capacity. Out: the number of IDs the engine wrote, which bounds the loop
        // below.
        uint eventCount = (uint)playingIds.Length;

        var result = AkSoundEngine.GetPlayingIDsFromGameObject(go, ref eventCount, playingIds);

        if (DEBUG_EXCLUSIVE_EVENT)
            Debug.LogFormat("Get playing IDs result: {0}", result.ToString());

        for (var i = 0; i < eventCount; i++)
        {
            var playingId = playingIds[i];
            uint playingEventId = AkSoundEngine.GetEventIDFromPlayingID(playingId);

            if (DEBUG_EXCLUSIVE_EVENT)
                Debug.LogFormat("Does it match playingId {0} and eventId {1}?", playingId, playingEventId);

            // Event IDs are hashed from the name the same way as eventId above, so the name and the
            // playing ID can be compared.
            if (playingEventId == eventId)
                return true;
        }

        return false;
    }

    #region SoundBank

    /// <summary>
    /// Loads a WWISE SoundBank.
    /// </summary>
    public static void LoadSoundBank(SoundBankLoad soundBankLoad)
    {
        if (!soundBankLoad.bank.IsValid())
        {
            Debug.LogError("SoundBank not valid.");
            return;
        }

        // Duplicate check is by bank Id, so a second SoundBankLoad with another decode flag for
        // the same bank is ignored.
        if (loadedSoundBanks.Any(sb => soundBankLoad.bank.Id == sb.bank.Id))
        {
            if (DEBUG_SOUNDBANK)
                Debug.Log("SoundBank " + soundBankLoad.bank.Name + " already loaded.");
            return;
        }

        if (DEBUG_SOUNDBANK)
            Debug.Log("Loading SoundBank " + soundBankLoad.bank.Name + ".");

        soundBankLoad.bank.Load(soundBankLoad.decode);
        loadedSoundBanks.Add(soundBankLoad);
    }

    /// <summary>
    /// Unloads a WWISE SoundBank
    /// </summary>
    public static void UnloadSoundBank(SoundBankLoad soundBankLoad)
    {
        if (!soundBankLoad.bank.IsValid())
        {
            Debug.LogError("SoundBank not valid.");
            return;
        }

        if (DEBUG_SOUNDBANK)
            Debug.Log("Unloading SoundBank " + soundBankLoad.bank.Name + ".");

        soundBankLoad.bank.Unload();
        // Removes by bank Id, as LoadSoundBank checks, so any SoundBankLoad of that bank drops it.
        loadedSoundBanks.RemoveAll(sb => sb.bank.Id == soundBankLoad.bank.Id);
    }

    /// <summary>
    /// Unloads all wwise soundbanks
    /// </summary>
    public static void ClearSoundBanks()
    {
        foreach (var soundBankLoad in loadedSoundBanks)
        {
            soundBankLoad.bank.Unload();
        }
        // Cleared after the loop, because changing the list inside foreach would throw.
        loadedSoundBanks.Clear();
    }

    #endregion
}

/// <summary>
/// Used to load a wwise soundbank, with or without decodemedia
/// </summary>
[Serializable]
public class SoundBankLoad
{
    [HorizontalGroup(0)]
    [LabelText("")]
    public Bank bank;
    
    [HorizontalGroup(0)]
    [LabelText("Decode: ")]
    [LabelWidth(60)]
    public bool decode;
}
