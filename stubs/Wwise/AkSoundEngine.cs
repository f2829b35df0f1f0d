// Stand-in for the Wwise Unity integration: records and prints events, states, switches, RTPCs and banks; runs a music clock (120 bpm, 4/4, 4-bar segments) with its callbacks.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public enum AKRESULT
{
    AK_NotImplemented = 0,
    AK_Success = 1,
    AK_Fail = 2,
    AK_IDNotFound = 15,
}

/// <summary>Callback flags, with Wwise's bit values.</summary>
public enum AkCallbackType
{
    AK_EndOfEvent = 0x1,
    AK_Duration = 0x8,
    AK_MusicSyncBeat = 0x100,
    AK_MusicSyncBar = 0x200,
    AK_MusicSyncEntry = 0x400,
    AK_MusicSyncExit = 0x800,
    AK_MusicSyncGrid = 0x1000,
    AK_MusicSyncUserCue = 0x2000,
    AK_MusicSyncPoint = 0x4000,
    AK_EnableGetSourcePlayPosition = 0x100000,
    AK_EnableGetMusicPlayPosition = 0x200000,
}

public class AkCallbackInfo
{
    public ulong gameObjID;
}

public class AkEventCallbackInfo : AkCallbackInfo
{
    public uint playingID;
    public uint eventID;
}

public class AkMusicSyncCallbackInfo : AkCallbackInfo
{
    public uint playingID;
    public AkCallbackType musicSyncType;
    public int segmentInfo_iCurrentPosition;
    public int segmentInfo_iActiveDuration;
    public float segmentInfo_fBeatDuration;
    public float segmentInfo_fBarDuration;
    public float segmentInfo_fGridDuration;
    public string userCueName = "";
}

public class AkSegmentInfo
{
    public int iCurrentPosition;
    public int iPreEntryDuration;
    public int iActiveDuration;
    public int iPostExitDuration;
    public int iRemainingLookAheadTime;
    public float fBeatDuration;
    public float fBarDuration;
    public float fGridDuration;
    public float fGridOffset;
}

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);
}

public static class AkSoundEngine
{
    // ---- the music clock ------------------------------------------------------------
    public const float BeatDuration = 0.5f;          // 120 bpm
    public const int BeatsPerBar = 4;                // 4/4
    public const int BarsPerSegment = 4;
    public const float BarDuration = BeatDuration * BeatsPerBar;
    public const float SegmentDuration = BarDuration * BarsPerSegment;
    /// <summary>How long an event without music-sync flags plays, unless <see cref="eventLengths"/> says otherwise.</summary>
    public const float PlainEventLength = 1f;

    const int MusicFlags = (int)(AkCallbackType.AK_MusicSyncBeat | AkCallbackType.AK_MusicSyncBar | AkCallbackType.AK_MusicSyncEntry
        | AkCallbackType.AK_MusicSyncExit | AkCallbackType.AK_MusicSyncGrid | AkCallbackType.AK_MusicSyncUserCue
        | AkCallbackType.AK_MusicSyncPoint | AkCallbackType.AK_EnableGetMusicPlayPosition);

    // ---- the record the host and tests read (not Wwise API) -----------------------------
    /// <summary>Every event name posted, in order.</summary>
    public static readonly List<string> posted = new List<string>();
    /// <summary>Current state of each state group.</summary>
    public static readonly Dictionary<string, string> states = new Dictionary<string, string>();
    /// <summary>Last switch state set for each switch group (on any game object).</summary>
    public static readonly Dictionary<string, string> switches = new Dictionary<string, string>();
    /// <summary>Last value set for each RTPC (globally or on any game object).</summary>
    public static readonly Dictionary<string, float> rtpcs = new Dictionary<string, float>();
    /// <summary>Names of the loaded banks.</summary>
    public static readonly List<string> banks = new List<string>();
    /// <summary>
    /// Host entry (not Wwise API; the audio data is missing, the host stands for it): length in seconds of an event by name.
    /// A listed event ends after that time whatever its flags. Unlisted: music-sync events play until stopped, others 1 s.
    /// Kept across Engine.Reset, like registered resources.
    /// </summary>
    public static readonly Dictionary<string, float> eventLengths = new Dictionary<string, float>();

    class Playing
    {
        public uint id, eventId;
        public GameObject go;
        public ulong goId;
        public int flags;
        public AkCallbackManager.EventCallback callback;
        public object cookie;
        public bool music, started, ended;
        public float length;   // < 0: until stopped
        public double time;    // seconds since start
    }

    static readonly List<Playing> playing = new List<Playing>();
    static uint nextPlayingId = 1;

    static AkSoundEngine()
    {
        Engine.onUpdate += Tick;
        Engine.onReset += Clear;
    }

    static void Clear()
    {
        playing.Clear();
        posted.Clear(); states.Clear(); switches.Clear(); rtpcs.Clear(); banks.Clear();
    }

    static void Print(string line) => Console.Out.WriteLine("[audio] " + line);

    static ulong ObjId(GameObject go) => go ? (ulong)(uint)go.GetInstanceID() : ulong.MaxValue;

    /// <summary>Wwise's ID of a name: FNV-1 32-bit hash of the lower-cased name.</summary>
    public static uint GetIDFromString(string in_pszString)
    {
        if (string.IsNullOrEmpty(in_pszString)) return 0;
        uint h = 2166136261;
        foreach (char c in in_pszString.ToLowerInvariant())
        {
            h *= 16777619;
            h ^= (byte)c;
        }
        return h;
    }

    // ---- events -----------------------------------------------------------------------

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID)
        => PostEvent(in_pszEventName, in_gameObjectID, 0, null, null);

    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID, uint in_uFlags,
        AkCallbackManager.EventCallback in_pfnCallback, object in_pCookie)
    {
        if (string.IsNullOrEmpty(in_pszEventName) || !in_gameObjectID)
        {
            Print($"event {in_pszEventName} not posted: no {(in_gameObjectID ? "name" : "game object")}");
            return 0;
        }
        var p = new Playing
        {
            id = nextPlayingId++, eventId = GetIDFromString(in_pszEventName),
            go = in_gameObjectID, goId = ObjId(in_gameObjectID), flags = (int)in_uFlags,
            callback = in_pfnCallback, cookie = in_pCookie, music = ((int)in_uFlags & MusicFlags) != 0,
        };
        p.length = eventLengths.TryGetValue(in_pszEventName, out var len) ? len : p.music ? -1f : PlainEventLength;
        playing.Add(p);
        posted.Add(in_pszEventName);
        Print($"event {in_pszEventName} (playing id {p.id})");
        return p.id;
    }

    public static void StopAll()
    {
        Print("stop all");
        foreach (var p in playing.ToArray()) End(p);
    }

    /// <summary>Host entry (not Wwise API): the music reaches the user cue NAME; every playing event that asked for user cues gets it.</summary>
    public static void TriggerCue(string name)
    {
        var targets = playing.FindAll(p => Has(p, AkCallbackType.AK_MusicSyncUserCue));
        Print(targets.Count > 0 ? $"cue {name}" : $"cue {name}: no playing event asked for user cues");
        foreach (var p in targets)
            if (!p.ended) Send(p, AkCallbackType.AK_MusicSyncUserCue, MusicInfo(p, AkCallbackType.AK_MusicSyncUserCue, SegmentPosition(p), name));
    }

    public static AKRESULT GetPlayingIDsFromGameObject(GameObject in_GameObjId, ref uint io_ruNumIDs, uint[] out_aPlayingIDs)
    {
        uint n = 0;
        foreach (var p in playing)
        {
            if (p.go != in_GameObjId || !in_GameObjId) continue;
            if (out_aPlayingIDs != null)
            {
                if (n >= io_ruNumIDs || n >= out_aPlayingIDs.Length) break;
                out_aPlayingIDs[n] = p.id;
            }
            n++;
        }
        io_ruNumIDs = n;
        return AKRESULT.AK_Success;
    }

    public static uint GetEventIDFromPlayingID(uint in_playingID) => Find(in_playingID)?.eventId ?? 0;

    /// <summary>Milliseconds since the event started playing; 0 and AK_Fail when it is not playing.</summary>
    public static AKRESULT GetSourcePlayPosition(uint in_PlayingID, out int out_puPosition)
    {
        var p = Find(in_PlayingID);
        out_puPosition = p == null ? 0 : (int)(p.time * 1000 + 1e-3);
        return p == null ? AKRESULT.AK_Fail : AKRESULT.AK_Success;
    }

    /// <summary>The music clock's segment info of a playing music event; zeros and AK_Fail for anything else.</summary>
    public static AKRESULT GetPlayingSegmentInfo(uint in_PlayingID, AkSegmentInfo out_segmentInfo, bool in_bExtrapolate = true)
    {
        var p = Find(in_PlayingID);
        bool ok = p != null && p.music;
        out_segmentInfo.iCurrentPosition = ok ? SegmentPosition(p) : 0;
        out_segmentInfo.iPreEntryDuration = 0;
        out_segmentInfo.iActiveDuration = ok ? (int)(SegmentDuration * 1000) : 0;
        out_segmentInfo.iPostExitDuration = 0;
        out_segmentInfo.iRemainingLookAheadTime = 0;
        out_segmentInfo.fBeatDuration = ok ? BeatDuration : 0;
        out_segmentInfo.fBarDuration = ok ? BarDuration : 0;
        out_segmentInfo.fGridDuration = ok ? BeatDuration : 0;
        out_segmentInfo.fGridOffset = 0;
        return ok ? AKRESULT.AK_Success : AKRESULT.AK_Fail;
    }

    // ---- states, switches, RTPCs, banks -------------------------------------------------

    public static AKRESULT SetState(string in_pszStateGroup, string in_pszState)
    {
        states[in_pszStateGroup] = in_pszState;
        Print($"state {in_pszStateGroup} = {in_pszState}");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID)
    {
        switches[in_pszSwitchGroup] = in_pszSwitchState;
        Print($"switch {in_pszSwitchGroup} = {in_pszSwitchState} on {(in_gameObjectID ? in_gameObjectID.name : "null")}");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value)
    {
        // Printed only when the value changes (some code sets an RTPC every frame).
        bool changed = !rtpcs.TryGetValue(in_pszRtpcName, out var old) || old != in_value;
        rtpcs[in_pszRtpcName] = in_value;
        if (changed) Print($"rtpc {in_pszRtpcName} = {in_value.ToString(CultureInfo.InvariantCulture)}");
        return AKRESULT.AK_Success;
    }

    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID)
    {
        bool changed = !rtpcs.TryGetValue(in_pszRtpcName, out var old) || old != in_value;
        rtpcs[in_pszRtpcName] = in_value;
        if (changed) Print($"rtpc {in_pszRtpcName} = {in_value.ToString(CultureInfo.InvariantCulture)} on {(in_gameObjectID ? in_gameObjectID.name : "null")}");
        return AKRESULT.AK_Success;
    }

    /// <summary>Used by AK.Wwise.Bank.</summary>
    internal static void BankLoaded(string name, bool load)
    {
        if (load) banks.Add(name); else banks.Remove(name);
        Print($"bank {(load ? "load" : "unload")} {name}");
    }

    // ---- the clock --------------------------------------------------------------------

    static Playing Find(uint id) => playing.Find(p => p.id == id);

    static bool Has(Playing p, AkCallbackType type) => (p.flags & (int)type) != 0;

    static int SegmentPosition(Playing p) => (int)((p.time % SegmentDuration) * 1000 + 1e-3);

    static void Tick()
    {
        double dt = Time.unscaledDeltaTime;
        foreach (var p in playing.ToArray())
        {
            if (p.ended) continue;
            if (!p.go) { End(p); continue; }
            if (!p.started)
            {
                // Posted during this frame: the event starts at position 0 (segment entry, first bar and beat).
                p.started = true;
                if (p.music) Boundary(p, 0);
                continue;
            }
            double prev = p.time;
            p.time += dt;
            if (p.length >= 0 && p.time >= p.length - 1e-6) p.time = Math.Max(prev, p.length);
            if (p.music)
            {
                long from = (long)Math.Floor(prev / BeatDuration + 1e-6) + 1, to = (long)Math.Floor(p.time / BeatDuration + 1e-6);
                for (long k = from; k <= to && !p.ended; k++) Boundary(p, k);
            }
            if (!p.ended && p.length >= 0 && p.time >= p.length - 1e-6) End(p);
        }
    }

    /// <summary>The clock reaches beat k (counted from the start): exit and entry at segment ends, then bar, beat and grid.</summary>
    static void Boundary(Playing p, long k)
    {
        int beatsPerSegment = BeatsPerBar * BarsPerSegment;
        int pos = (int)(k % beatsPerSegment * BeatDuration * 1000);
        if (k % beatsPerSegment == 0)
        {
            if (k > 0) Send(p, AkCallbackType.AK_MusicSyncExit, MusicInfo(p, AkCallbackType.AK_MusicSyncExit, (int)(SegmentDuration * 1000), ""));
            Send(p, AkCallbackType.AK_MusicSyncEntry, MusicInfo(p, AkCallbackType.AK_MusicSyncEntry, 0, ""));
        }
        if (k % BeatsPerBar == 0) Send(p, AkCallbackType.AK_MusicSyncBar, MusicInfo(p, AkCallbackType.AK_MusicSyncBar, pos, ""));
        Send(p, AkCallbackType.AK_MusicSyncBeat, MusicInfo(p, AkCallbackType.AK_MusicSyncBeat, pos, ""));
        Send(p, AkCallbackType.AK_MusicSyncGrid, MusicInfo(p, AkCallbackType.AK_MusicSyncGrid, pos, ""));
    }

    static AkMusicSyncCallbackInfo MusicInfo(Playing p, AkCallbackType type, int pos, string cue) => new AkMusicSyncCallbackInfo
    {
        gameObjID = p.goId, playingID = p.id, musicSyncType = type, userCueName = cue,
        segmentInfo_iCurrentPosition = pos, segmentInfo_iActiveDuration = (int)(SegmentDuration * 1000),
        segmentInfo_fBeatDuration = BeatDuration, segmentInfo_fBarDuration = BarDuration, segmentInfo_fGridDuration = BeatDuration,
    };

    static void End(Playing p)
    {
        if (p.ended) return;
        p.ended = true;
        playing.Remove(p);
        Send(p, AkCallbackType.AK_EndOfEvent, new AkEventCallbackInfo { gameObjID = p.goId, playingID = p.id, eventID = p.eventId });
    }

    /// <summary>Calls the event's callback if its flags asked for this type; a callback on a destroyed object is dropped.</summary>
    static void Send(Playing p, AkCallbackType type, AkCallbackInfo info)
    {
        if (!Has(p, type) || p.callback == null || (p.ended && type != AkCallbackType.AK_EndOfEvent)) return;
        if (p.callback.Target is UnityEngine.Object owner && !owner) return;
        try { p.callback(p.cookie, type, info); }
        catch (Exception e) { Debug.LogException(e); }
    }
}

/// <summary>The listener component; the game moves its transform.</summary>
public class AkAudioListener : MonoBehaviour
{
}
