/*
 * Checks the save store, the lock registry, the settings and the stats through their public calls,
 * each test inside its own TestGame that is disposed when the test ends. Loading is callback
 * based, so Load turns it into a bool. Saving is a coroutine started on the manager, and
 * Engine.RunUntil steps frames until that coroutine's completion flag is set.
 */
using System.IO;
using EasyBuild;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules of parts 002, 004 and 005 that the jobs rest on.</summary>
public class PartsTests
{
    /// <summary>
    /// Returns true only if InitializeAndLoad calls its success callback before it returns; the
    /// failure callback is ignored, so a load that fails or finishes later gives false.
    /// </summary>
    static bool Load(PlayerPrefsManager manager)
    {
        bool loaded = false;
        manager.InitializeAndLoad(() => loaded = true, _ => { });
        return loaded;
    }

    [Fact]
    public void SaveFileIsWrittenAndReadBack()
    {
        using var game = new TestGame();
        var manager = TestGame.MakePrefsManager();
        string savePath = Path.Combine(game.dataPath, "Save.elk");

        // The first load must find no "language" key, which means the test game starts with no
        // stored values.
        Assert.True(Load(manager));
        Assert.True(PlayerPrefsManager.DataLoaded);
        Assert.False(PlayerPrefsManager.HasKey("language"));

        PlayerPrefsManager.SetInt("language", 3);
        PlayerPrefsManager.SetFloat("music", 0.25f);
        PlayerPrefsManager.SetString("Progress", "{\"chapterNum\":1}");
        bool saved = false;
        // Save() is yielded inside a coroutine, and saved is set only after it completes, so
        // RunUntil waits for the whole write and gives up after 10.
        manager.StartCoroutine(SaveThen(() => saved = true));
        Assert.True(Engine.RunUntil(() => saved, 10f));
        Assert.True(File.Exists(savePath));

        // After DeleteAll, the three values read back can only come from reloading Save.elk, so
        // the equality checks prove the file round trip.
        PlayerPrefsManager.DeleteAll();
        Assert.True(Load(manager));
        Assert.Equal(3, PlayerPrefsManager.GetInt("language"));
        Assert.Equal(0.25f, PlayerPrefsManager.GetFloat("music"));
        Assert.Equal("{\"chapterNum\":1}", PlayerPrefsManager.GetString("Progress"));
    }

    static System.Collections.IEnumerator SaveThen(System.Action done)
    {
        yield return PlayerPrefsManager.Save();
        done();
    }

    [Fact]
    public void LockIsHeldWhileAnyKeyholderHoldsIt()
    {
        using var game = new TestGame();
        object first = new object(), second = new object();

        // Locks are recorded per holder object, and one holder can hold several flags combined
        // with |.
        LockManager.SetLock(first, LockManager.LockType.playerControl);
        LockManager.SetLock(second, LockManager.LockType.playerControl | LockManager.LockType.transition);
        Assert.True(LockManager.CheckLock(LockManager.LockType.playerControl));

        // The first holder is released, but the second still holds playerControl, so that flag
        // stays locked.
        LockManager.Unlock(first);
        Assert.True(LockManager.CheckLock(LockManager.LockType.playerControl));
        Assert.True(LockManager.CheckLock(LockManager.LockType.transition));

        // Unlocking an object that holds nothing changes no lock.
        LockManager.Unlock(new object());
        Assert.True(LockManager.CheckLock(LockManager.LockType.transition));

        LockManager.Unlock(second);
        Assert.False(LockManager.CheckLock(LockManager.LockType.playerControl | LockManager.LockType.transition));
        // The empty mask none is expected never to read as locked.
        Assert.False(LockManager.CheckLock(LockManager.LockType.none));
    }

    [Fact]
    public void SettingIsStoredAndSurvivesAReload()
    {
        using var game = new TestGame();
        var manager = TestGame.MakePrefsManager();
        Load(manager);
        var settings = new GameObject("SettingsManager").AddComponent<SettingsManager>();
        // The mixer is assigned before any setting is changed, because the sfx setting writes its
        // volume into it.
        settings.videoAudioMixerGroup = new UnityEngine.Audio.AudioMixer();
        Language announced = Language.en;
        SettingsManager.OnNewLanguage += l => announced = l;

        settings.SetFloatSetting(SettingsManager.Setting.music, 0.25f);
        settings.SetFloatSetting(SettingsManager.Setting.sfx, 0.5f);
        settings.language = Language.fr;

        Assert.Equal(0.25f, PlayerPrefsManager.GetFloat("music"));
        // The sfx setting is stored under the key "effects".
        Assert.Equal(0.5f, PlayerPrefsManager.GetFloat("effects"));
        Assert.Equal(Language.fr, announced);
        Assert.Equal(0.25f, AkSoundEngine.rtpcs["rtpc_menu_music"]);
        settings.videoAudioMixerGroup.GetFloat("Volume", out float volume);
        // The sfx value becomes decibels: 20 × log10(0.5) ≈ -6.021, compared to 3 decimals.
        Assert.Equal(20 * Mathf.Log10(0.5f), volume, 3);

        settings.ReloadSettings();
        Assert.Equal(0.25f, settings.GetFloatSetting(SettingsManager.Setting.music));
        // uiScale is never set, so after the reload it reads as 2.
        Assert.Equal(2f, settings.GetFloatSetting(SettingsManager.Setting.uiScale));
    }

    [Fact]
    public void StatsInitializeThroughThePlaceholderAndUpdate()
    {
        using var game = new TestGame();
        var steps = ScriptableObject.CreateInstance<StatSO>();
        steps.id = "steps";
        var go = new GameObject("StatsManager");
        // The object is kept inactive while statSOs is assigned, so Unity defers the component's
        // Awake until SetActive(true), when the list is already in place.
        go.SetActive(false);
        var stats = go.AddComponent<StatsManager>();
        stats.statSOs = new[] { steps };
        go.SetActive(true);

        stats.Initialize();
        // Two frames let the start-up work finish before stats change.
        Engine.RunFrames(2);
        stats.IncreaseStat(steps, 2);
        // Increases add up: 2 + 3 gives 5.
        stats.IncreaseStat(steps, 3);
        Assert.Equal(5, stats.GetStatCopy(steps).value);

        // SetStat replaces the value instead of adding to it, so 5 becomes 1.
        stats.SetStat(steps, 1);
        Assert.Equal(1, stats.GetStatCopy(steps).value);
    }
}
