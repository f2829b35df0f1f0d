using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves the story along the snapshot timeline and applies each snapshot behind a transition: its
/// chapter's and its own scenes, Yarn programs and sound banks, the snapshot-dependent objects, then
/// location, player character, goto, time capsule and mission, and the start node once the screen
/// clears. Raises OnEarlyChangeSnapshot before, OnChangeSnapshot while covered and
/// OnChangeSnapshotLate after.
/// </summary>
public class SnapshotManager : MonoBehaviour
{
    private static readonly bool DEBUG = true;

    public static SnapshotManager instance;
    public static bool isWorking { get; private set; }

    public static Action<Snapshot> OnEarlyChangeSnapshot;
    public static Action<Snapshot> OnChangeSnapshot;
    public static Action<Snapshot> OnChangeSnapshotLate;

    public SnapshotTimeline storyTimeline;
    public SnapshotTimeline freeroamTimeline;

    public SnapshotTimeline snapshotTimeline { get; private set; }
    public Snapshot currentSnapshot => _emulatedSnapshot ? _emulatedSnapshot : snapshotTimeline ? snapshotTimeline.currentSnapshot : null;
    public SnapshotChapter currentSnapshotChapter => snapshotTimeline ? snapshotTimeline.currentChapter : null;

    /// <summary>
    /// InitialLoad for the snapshot a boot or reload starts in, onFreshLoad for one reached in play.
    /// </summary>
    public LoadCondition currentLoadType { get; private set; }

    private Snapshot _emulatedSnapshot;
    private readonly List<string> _snapshotScenes = new List<string>();
    private readonly List<SoundBankLoad> _snapshotBanks = new List<SoundBankLoad>();
    private readonly List<YarnProgram> _addedPrograms = new List<YarnProgram>();

    void Awake()
    {
        instance = this;
        snapshotTimeline = storyTimeline;
    }

    public void SetProgressPosition(int chapterNum, int snapshotNum)
    {
        snapshotTimeline = storyTimeline;
        _emulatedSnapshot = null;
        snapshotTimeline.SetPosition(chapterNum, snapshotNum);
    }

    public void UseDebugSnapshot()
    {
        snapshotTimeline = storyTimeline;
        SetSpecificSnapshot(PersonalSettings.personalSettings.debugSnapshot);
    }

    public void UseFreeroamTimeline()
    {
        snapshotTimeline = freeroamTimeline;
        _emulatedSnapshot = null;
        snapshotTimeline.SetPosition(0, 0);
    }

    public void SetSpecificSnapshot(Snapshot snapshot)
    {
        _emulatedSnapshot = null;
        if (!snapshotTimeline.SetSnapshot(snapshot))
            Debug.LogError("Snapshot " + (snapshot ? snapshot.name : "null") + " is not in the timeline.");
    }

    public void PreviousSnapshot()
    {
        _emulatedSnapshot = null;
        snapshotTimeline.Previous();
    }

    /// <summary>
    /// Steps the timeline on and loads the new snapshot; at the end of the timeline nothing changes.
    /// </summary>
    public void NextSnapshot()
    {
        _emulatedSnapshot = null;
        if (!snapshotTimeline.Next())
        {
            Debug.Log("Reached the end of the snapshot timeline.");
            return;
        }
        StartCoroutine(LoadSnapshotCr(LoadCondition.onFreshLoad));
    }

    /// <summary>
    /// Debug: behaves as if the snapshot were current, for the objects that depend on it, without moving the timeline.
    /// </summary>
    public void EmulateSnapshot(Snapshot snapshot)
    {
        _emulatedSnapshot = snapshot;
        CheckSnapshotDependents();
        OnChangeSnapshot?.Invoke(snapshot);
    }

    public Coroutine LoadCurrentSnapshot()
    {
        return StartCoroutine(LoadSnapshotCr(LoadCondition.InitialLoad));
    }

    IEnumerator LoadSnapshotCr(LoadCondition loadType)
    {
        isWorking = true;
        currentLoadType = loadType;
        Snapshot snapshot = currentSnapshot;
        SnapshotChapter chapter = currentSnapshotChapter;
        // A boot or reload starts with a cleared runner, so the programs are added again.
        if (loadType == LoadCondition.InitialLoad) _addedPrograms.Clear();

        if (DEBUG)
            Debug.Log("Loading snapshot " + snapshot.name + " of chapter " + chapter.name);

        OnEarlyChangeSnapshot?.Invoke(snapshot);
        FireStartEvents(snapshot.transitionAudioEvents?.onStartEvents);

        TransitionCanvas.instance.customTransition = snapshot.customTransition;
        TransitionData transition = snapshot.customTransition ? snapshot.customTransition : TransitionCanvas.instance.defaultTransition;
        bool doTransition = transition && transition.transitionType != TransitionType.none;
        LockManager.SetLock(this, LockManager.LockType.transition | LockManager.LockType.playerControl);
        if (doTransition)
            yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyOpaque);

        // The programs come first: a scene's Start may start its nodes.
        AddPrograms(chapter.textAssets);
        AddPrograms(snapshot.textAssets);
        yield return LoadScenesCr(chapter, snapshot);
        LoadSoundBanks(snapshot.soundbanksToLoad);

        yield return null;

        CheckSnapshotDependents();
        // Raised before the location is applied, so what starts on the new location (a song) is not stopped by
        // what ends with the old snapshot.
        OnChangeSnapshot?.Invoke(snapshot);

        if (!string.IsNullOrEmpty(snapshot.location) && LocationManager.instance)
            yield return LocationManager.instance.SetLocation(snapshot.location, false);
        if (!string.IsNullOrEmpty(snapshot.playerCharacter) && PlayerCharacterManager.instance)
            PlayerCharacterManager.instance.SetPlayerCharacter(snapshot.playerCharacter);
        if (GotoManager.instance)
            GotoManager.instance.SetGoto(snapshot.snapshotGoto);
        if (!string.IsNullOrEmpty(snapshot.timecapsuleLink) && TimeCapsuleManager.instance && Fires(snapshot.timecapsuleLoadCondition))
            TimeCapsuleManager.instance.Load(snapshot.timecapsuleLink, defer: false);
        if (snapshot.mission && MissionManager.instance)
            MissionManager.instance.CompleteMission(snapshot.mission);

        if (loadType == LoadCondition.onFreshLoad && snapshotTimeline == storyTimeline && ProgressLoaderSaver.instance)
            ProgressLoaderSaver.instance.SetSavePoint();

        yield return null;

        LockManager.Unlock(this);
        // The rest waits for the screen to clear on its own: a reload keeps the screen covered until the start-up
        // that waits on this load is done.
        StartCoroutine(FinishSnapshotCr(snapshot, doTransition));
    }

    IEnumerator FinishSnapshotCr(Snapshot snapshot, bool doTransition)
    {
        if (doTransition)
            yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyTransparent);

        FireStartEvents(snapshot.transitionAudioEvents?.onPostFadeStartEvents);
        isWorking = false;
        OnChangeSnapshotLate?.Invoke(snapshot);

        if (!string.IsNullOrEmpty(snapshot.startDialogueNode) && DialogueElk.instance)
            DialogueElk.instance.dialogueRunner.StartDialogue(snapshot.startDialogueNode);
    }

    /// <summary>
    /// Unloads the previous snapshot's scenes that this one doesn't use, then loads the chapter's base
    /// scenes and the snapshot's exploration scene and scene.
    /// </summary>
    IEnumerator LoadScenesCr(SnapshotChapter chapter, Snapshot snapshot)
    {
        var scenes = new List<string>();
        foreach (var sceneName in chapter.baseScenes ?? new string[0])
            if (!string.IsNullOrEmpty(sceneName)) scenes.Add(sceneName);
        if (!string.IsNullOrEmpty(snapshot.explorationScene)) scenes.Add(snapshot.explorationScene);
        if (!string.IsNullOrEmpty(snapshot.scene)) scenes.Add(snapshot.scene);

        foreach (var sceneName in _snapshotScenes)
            if (!scenes.Contains(sceneName) && MySceneManager.instance.CheckSceneLoaded(sceneName))
                yield return MySceneManager.instance.UnloadScene(sceneName, false);

        _snapshotScenes.Clear();
        foreach (var sceneName in scenes)
        {
            if (_snapshotScenes.Contains(sceneName)) continue;
            _snapshotScenes.Add(sceneName);
            yield return MySceneManager.instance.LoadScene(sceneName, false);
        }
    }

    void AddPrograms(YarnProgram[] programs)
    {
        if (programs == null || !DialogueElk.instance) return;
        foreach (var program in programs)
        {
            if (!program || _addedPrograms.Contains(program)) continue;
            _addedPrograms.Add(program);
            DialogueElk.instance.dialogueRunner.Add(program);
        }
    }

    void LoadSoundBanks(SoundBankLoad[] banks)
    {
        var wanted = new List<SoundBankLoad>(banks ?? new SoundBankLoad[0]);
        foreach (var bank in _snapshotBanks.ToArray())
        {
            if (wanted.Exists(b => b.bank.Id == bank.bank.Id)) continue;
            Audio.UnloadSoundBank(bank);
            _snapshotBanks.Remove(bank);
        }
        foreach (var bank in wanted)
        {
            if (_snapshotBanks.Exists(b => b.bank.Id == bank.bank.Id)) continue;
            Audio.LoadSoundBank(bank);
            _snapshotBanks.Add(bank);
        }
    }

    static void CheckSnapshotDependents()
    {
        foreach (var dependent in Resources.FindObjectsOfTypeAll<SnapshotDependent>())
            if (dependent.gameObject.scene.isLoaded)
                dependent.CheckSnapshotAndSet();
    }

    /// <summary>
    /// An event set to fire on continue fires when a boot or reload starts in the snapshot.
    /// </summary>
    bool Fires(LoadCondition fireType)
    {
        return fireType == LoadCondition.always || fireType == currentLoadType;
    }

    void FireStartEvents(SnapshotStartEvent[] events)
    {
        if (events == null) return;
        foreach (var startEvent in events)
            if (Fires(startEvent.fireType))
                Audio.Event(startEvent.eventName);
    }
}
