/*
 * Builds the game's ScriptableObject data once and hands parts of it to Resources for the game to
 * load by path. Register calls Create only while BuildConfig is still null, so later calls reuse
 * the same objects. They still re-register them and re-read the environment variables each time.
 * Create fills Programs from the .yarn files before it builds either timeline. It must keep that
 * order, because the story parts look their programs up in Programs while the timeline is being
 * built.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EasyBuild;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// The ScriptableObject data the jobs need, made in code in its plainest working form, once per run, and
    /// registered with Resources where the game loads it by path.
    /// </summary>
    public static class HostAssets
    {
        public static RuntimeBuildConfig BuildConfig { get; private set; }
        public static ElkBuildParameter BuildParameter { get; private set; }
        public static PersonalSettings PersonalSettings { get; private set; }
        public static SnapshotTimeline Timeline { get; private set; }
        public static SnapshotTimeline FreeroamTimeline { get; private set; }
        public static TransitionData DefaultTransition { get; private set; }
        public static TransitionData LoadingTransition { get; private set; }
        public static StatSO ProgressStat { get; private set; }
        public static StatSO StepsStat { get; private set; }
        public static StatSO InteractStat { get; private set; }
        public static readonly Dictionary<string, YarnProgram> Programs = new Dictionary<string, YarnProgram>();

        public static void Register()
        {
            // BuildConfig is assigned inside Create, so it works as the once-per-run guard.
            if (BuildConfig == null) Create();
            Resources.Register("EasyBuild/RuntimeBuildConfig", BuildConfig);
            Resources.Register("PersonalSettings", PersonalSettings);
            // GAME_LOAD (saveFile or freeroam) sets how the game boots when no snapshot is named; else to the menu.
            PersonalSettings.loadType = System.Enum.TryParse<ElkLoadType>(System.Environment.GetEnvironmentVariable("GAME_LOAD"), out var load) ? load : ElkLoadType.menu;
            // Chapters are ordered by their lowest part number, and "Chapter 1" has the Prologue
            // at order 0. So this picks the "Prologue" snapshot. If no story parts exist, this
            // indexing throws.
            PersonalSettings.debugSnapshot = Timeline.chapters[0].snapshots[0];
            // A development build unless the environment variable GAME_BUILD is "release".
            BuildParameter.emulateDevelopmentBuild = System.Environment.GetEnvironmentVariable("GAME_BUILD") != "release";
            // GAME_SHOWCASE=1 stands for the showcase build profile: all its showcase features.
            bool showcase = System.Environment.GetEnvironmentVariable("GAME_SHOWCASE") == "1";
            // A chained assignment gives all five flags the same value. If GAME_SHOWCASE is unset
            // or anything other than "1", every one of them is false.
            BuildParameter.automaticGameReset = BuildParameter.showcaseDebugControls = BuildParameter.showcaseResetInMenu
                = BuildParameter.removeExitInMenu = BuildParameter.resetVolumesOnBootUp = showcase;
        }

        static void Create()
        {
            BuildParameter = Asset<ElkBuildParameter>("ElkBuildParameter");
            BuildConfig = Asset<RuntimeBuildConfig>("RuntimeBuildConfig", c =>
            {
                c.ProjectName = "the game";
                c.Version = "1.0";
                c.CompanyName = "";
                c.ShowWatermark = true;
                c.customBuildParameter = BuildParameter;
            });
            PersonalSettings = Asset<PersonalSettings>("PersonalSettings");

            DefaultTransition = Asset<TransitionData>("DefaultTransition", t =>
            {
                t.transitionType = TransitionType.normal;
                t.transitionTimeIn = 0.5f;
                t.transitionTimeOut = 0.5f;
                t.transitionColor = Color.white;
            });
            LoadingTransition = Asset<TransitionData>("LoadingTransition", t =>
            {
                t.transitionType = TransitionType.normal;
                t.showLoadingIndicator = true;
                t.useRealTime = true;
                t.transitionTimeIn = 0.5f;
                t.transitionTimeOut = 0.5f;
                t.transitionColor = Color.black;
            });

            ProgressStat = Asset<StatSO>("Progress", s => s.id = "progress");
            StepsStat = Asset<StatSO>("Steps", s => s.id = "steps");
            InteractStat = Asset<StatSO>("Interactions", s => s.id = "interactions");

            // The folder is looked up beside the running program, not in Resources. If it does not
            // exist, GetFiles throws.
            foreach (var file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Dialogue"), "*.yarn"))
            {
                var name = Path.GetFileNameWithoutExtension(file);
                // Each key is the file name without its extension, so "Dialogue/Farm.yarn" becomes
                // Programs["Farm"]. The indexer assignment replaces any existing entry rather than
                // throwing.
                Programs[name] = Asset<YarnProgram>(name, p => p.source = File.ReadAllText(file));
            }

            // Story.Chapters invokes every story part, and those parts read Programs by name. A
            // part that names a program with no matching file throws KeyNotFoundException here.
            Timeline = Asset<SnapshotTimeline>("StoryTimeline", t => t.chapters = Story.Chapters());
            FreeroamTimeline = Asset<SnapshotTimeline>("FreeroamTimeline", t => t.chapters = new[] { Story.FreeroamChapter() });
        }

        /// <summary>
        /// This covers only the story timeline, so the Freeroam snapshot is not included.
        /// </summary>
        public static IEnumerable<Snapshot> AllSnapshots => Timeline.chapters.SelectMany(c => c.snapshots);

        /// <summary>
        /// Returns null when no snapshot has that name, and the first one in timeline order when
        /// several share it.
        /// </summary>
        public static Snapshot FindSnapshot(string name) => AllSnapshots.FirstOrDefault(s => s.name == name);
    }
}
