using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    /// <summary>The scene that boots the game: save data, input data, stats, splash screens, then the rest.</summary>
    public static class PreScene
    {
        [Scene("PreScene")]
        public static void Build()
        {
            Add<Audio>("Audio");

            var preSceneCanvas = Canvas("PreSceneCanvas", null, 10);
            preSceneCanvas.gameObject.SetActive(false);
            var loadingImage = Image("LoadingImage", preSceneCanvas.transform, "LoadingImage").gameObject;
            loadingImage.SetActive(false);

            var splashCanvas = Canvas("SplashCanvas", null, 20);
            var splashes = new[] { Splash("SplashScreen_Publisher", splashCanvas.transform), Splash("SplashScreen_Studio", splashCanvas.transform) };
            var splashScreenManager = Add<SplashScreenManager>("SplashScreenManager", null, m =>
            {
                m.waitBeforeFirstSplash = 0.5f;
                m.splashScreens = splashes;
            });

            var prefs = Add<PlayerPrefsManager>("PlayerPrefsManager");
            prefs.fileIoFileHandlerObj = Add<FileIoFileHandler>("FileIoFileHandler", prefs.transform).gameObject;
            prefs.playerPrefsFileHandlerObj = Add<PlayerPrefsFileHandler>("PlayerPrefsFileHandler", prefs.transform).gameObject;

            var iconCanvas = Canvas("SaveIconCanvas", null, 30);
            var icon = Ui("SaveIcon", iconCanvas.transform);
            Add<SaveIcon>(icon, s => s.hiddenYOffset = -200);
            Image("Icon", icon.transform, "SaveIcon");

            var stats = Add<StatsManager>("StatsManager", null, s =>
                s.statSOs = new[] { HostAssets.ProgressStat, HostAssets.StepsStat, HostAssets.InteractStat });

            var dataStore = Add<UserDataStore_MyPlayerPrefs>("RewiredDataStore");
            Add<CheatCodeManager>("CheatCodeManager");
            Add<SettingsManager>("SettingsManager", null, s => s.videoAudioMixerGroup = new UnityEngine.Audio.AudioMixer());

            Add<LoadTheRestOfTheGame>("LoadTheRestOfTheGame", null, l =>
            {
                l.preSceneCanvas = preSceneCanvas;
                l.loadingImage = loadingImage;
                l.playerPrefsManager = prefs;
                l.statsManager = stats;
                l.splashScreenManager = splashScreenManager;
                l.rewiredDataStore = dataStore;
            });
        }

        /// <summary>A splash screen: an image that fades in and out over three seconds.</summary>
        static SplashScreen Splash(string name, Transform parent)
        {
            var go = Ui(name, parent);
            Image("Logo", go.transform, name);
            go.AddComponent<CanvasGroup>();
            return Add<SplashScreen>(go, s =>
            {
                s.splashType = SplashScreen.SplashScreenType.image;
                s.alphaCurve = Curve(0, 0, 1, 1, 2, 1, 3, 0);
            });
        }
    }
}
