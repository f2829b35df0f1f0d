/*
 * Boots the game according to the personal load setting, and on a reload tears the whole game down
 * and rebuilds it. Each Reload method first selects the snapshot or save progress to load, then
 * runs one shared coroutine. That coroutine locks dialogue and input, covers the screen with the
 * loading transition, clears the location and unloads the scenes. It then resets static and audio
 * state, starts the game or the main menu, and releases its locks. isReloadingAll stops a second
 * reload from overlapping the first.
 */
using System.Collections;

using UnityEngine;

public class StartManager : MonoBehaviour
{
    /// <summary>
    /// previousScene has the same value as game, so every switch treats it exactly as game.
    /// </summary>
    public enum ReloadInto { game, menu, previousScene = game }
    public enum ReloadMethod { normal, debug}

    public static StartManager instance;
    public TransitionData loadingTransition;

    public bool isReloadingAll { get; private set; }
    public ReloadInto lastLoadInto { get; private set; }
    public LoadedFrom currentLoadedFrom { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public Coroutine BootUp()
    {
        return StartCoroutine(BootUpCr());
    }

    IEnumerator BootUpCr()
    {
        yield return null;

        // Any other loadType loads nothing and leaves lastLoadInto unchanged.
        switch (PersonalSettings.personalSettings.loadType)
        {
            case ElkLoadType.menu:
                ProgressLoaderSaver.instance.LoadSaveFileProgress();
                lastLoadInto = ReloadInto.menu;
                yield return MySceneManager.instance.StartUpMainMenu();
                break;

            case ElkLoadType.saveFile:
                ProgressLoaderSaver.instance.LoadSaveFileProgress();
                lastLoadInto = ReloadInto.game;
                yield return MySceneManager.instance.StartUpGame();
                break;

            case ElkLoadType.debug:
                SnapshotManager.instance.UseDebugSnapshot();
                lastLoadInto = ReloadInto.game;
                yield return MySceneManager.instance.StartUpGame();
                break;

            case ElkLoadType.freeroam:
                SnapshotManager.instance.UseFreeroamTimeline();
                lastLoadInto = ReloadInto.game;
                yield return MySceneManager.instance.StartUpGame();
                break;
        }
    }

    public void Reload()
    {
        StartCoroutine(ReloadAllCr(ReloadInto.game));
    }

    public void ReloadNextDebug()
    {
        SnapshotManager.instance.NextSnapshot();
        StartCoroutine(ReloadAllCr(ReloadInto.game, ReloadMethod.debug));
    }

    public void ReloadPreviousDebug()
    {
        SnapshotManager.instance.PreviousSnapshot();
        StartCoroutine(ReloadAllCr(ReloadInto.game, ReloadMethod.debug));
    }

    public void ReloadFrom(Snapshot snapshot)
    {
        SnapshotManager.instance.SetSpecificSnapshot(snapshot);
        StartCoroutine(ReloadAllCr(ReloadInto.game));
    }

    public void ReloadFromDebugSnapshot()
    {
        SnapshotManager.instance.UseDebugSnapshot();
        StartCoroutine(ReloadAllCr(ReloadInto.game, ReloadMethod.debug));
    }

    public void ReloadFromSaveFile(int saveFileNum)
    {
        ProgressLoaderSaver.instance.SetSaveFileAndLoad(saveFileNum);
        StartCoroutine(ReloadAllCr(ReloadInto.game, ReloadMethod.normal));
    }

    public void ReloadFromCurrentSaveFile()
    {
        ProgressLoaderSaver.instance.LoadSaveFileProgress();
        StartCoroutine(ReloadAllCr(ReloadInto.game, ReloadMethod.normal));
    }

    public void ReloadFromMenu(LoadedFrom loadedFrom = LoadedFrom.random)
    {
        ProgressLoaderSaver.instance.LoadSaveFileProgress();

        StartCoroutine(ReloadAllCr(ReloadInto.menu, loadedFrom: loadedFrom));
    }

    IEnumerator ReloadAllCr(
        ReloadInto reloadInto = ReloadInto.game,
        ReloadMethod reloadMethod = ReloadMethod.normal,
        LoadedFrom loadedFrom = LoadedFrom.random)
    {
        // A reload requested during another is dropped, although its caller has already applied
        // its snapshot or save choice.
        if (isReloadingAll)
        {
            yield break;
        }

        isReloadingAll = true;
        currentLoadedFrom = loadedFrom;

        // Clears every lock and stops any running transition, so the reload starts from an empty
        // lock state and takes its own locks.
        LockManager.Clear();

        SnapshotManager.instance.StopAllCoroutines();
        TransitionCanvas.instance.Stop();

        const string newDialogueLock = "newDialogueLock";
        // Held across the whole reload and released only at the end, together with the gameObject
        // lock.
        LockManager.SetLock(newDialogueLock, LockManager.LockType.dialogue);

        yield return null;

        if (DialogueElk.instance)
        {
            DialogueElk.instance.dialogueRunner.Stop();
            DialogueElk.instance.dialogueRunner.StopAllCoroutines();
            DialogueElk.instance.dialogueRunner.Clear();
        }

        if (DialogueUIElk.instance)
        {
            DialogueUIElk.instance.DialogueComplete();
        }

        // Set before the transition lock below, because TransitionCanvas reads customTransition
        // when its Update sees that lock and starts a run.
        TransitionCanvas.instance.customTransition = loadingTransition;
        LockManager.SetLock(gameObject, LockManager.LockType.fullLock | LockManager.LockType.transition);
        yield return new WaitUntil(() => TransitionCanvas.instance.isCompletelyOpaque);

        if (Narrator.instance) { Narrator.instance.Stop(); }
        if (LocationManager.instance)
        {
            // The empty location skips the transition, and OnLocationChange listeners hear it
            // before the scenes unload. It returns at once if the location is already empty, or if
            // the cooldown blocks it.
            yield return LocationManager.instance.SetLocation("", false);
        }
        yield return MySceneManager.instance.UnloadAllOfThem();

        HotspotHolder.Clear();
        DialogueAgent.Clear();
        // Runs after the empty-location change, so the listeners removed here have already
        // received that event.
        LocationManager.Clear();
        if (reloadMethod == ReloadMethod.debug)
        {
            Audio.StopAll();
            Audio.ResetCues();
        }
        CreationsManager.instance.Clear();
        NodeVisitedTracker.Clear();
        Audio.ClearSoundBanks();
        yield return PlayerPrefsManager.Save();

        yield return null;

        // Undoes any time scale left from before the reload, such as 0 from a pause, so the new
        // game runs at normal speed.
        Time.timeScale = 1f;

        switch (reloadInto)
        {
            case ReloadInto.game:
                yield return MySceneManager.instance.StartUpGame();
                break;

            case ReloadInto.menu:
                yield return MySceneManager.instance.StartUpMainMenu();
                break;
        }

        // Releasing the transition lock lets the fade out begin. lastLoadInto and isReloadingAll
        // change only after the new scene has started.
        LockManager.Unlock(newDialogueLock);
        LockManager.Unlock(gameObject);

        lastLoadInto = reloadInto;
        isReloadingAll = false;
    }
}
