using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Chapter 2, the exploration snapshots: a farm morning (Frigg, day, the goose's snapshot C3WakeDay8), the same farm
    /// in a snowy night from inside the farmhouse, and the shore in dream darkness with Beth as the player. They differ in
    /// location, weather, time of day, player character, start node, goto and sound bank.
    /// </summary>
    public static class FarmStory
    {
        public static Snapshot Morning, Evening, ShoreNight;
        /// <summary>The map positions the gotos name (GotoManager finds them by asset name).</summary>
        public static WorldMapPositionSO BarnGoto, ShoreGoto;

        [StoryPart("Chapter 2", 200)]
        static Snapshot[] Parts()
        {
            BarnGoto = Asset<WorldMapPositionSO>("Barn", p => p.position = new Vector2(-6, 0));
            ShoreGoto = Asset<WorldMapPositionSO>("Shore", p => p.position = new Vector2(-30, -20));
            var program = new[] { HostAssets.Programs["Farm"] };
            Morning = Story.Snap("Farm Morning", s =>
            {
                s.explorationScene = "Farm";
                s.location = "Farm Exterior";
                s.playerCharacter = "Frigg";
                s.timeOfDay = TimeOfDay.day;
                s.startDialogueNode = "FarmMorning";
                s.timecapsuleLink = "C3WakeDay8";
                s.snapshotGoto = BarnGoto;
                s.textAssets = program;
                s.soundbanksToLoad = new[] { Bank("Farm") };
                s.transitionAudioEvents.onPostFadeStartEvents = new[] { new SnapshotStartEvent { eventName = "amb_farm_day" } };
            });
            Evening = Story.Snap("Farm Evening", s =>
            {
                s.explorationScene = "Farm";
                s.location = "Farmhouse";
                s.playerCharacter = "Frigg";
                s.timeOfDay = TimeOfDay.night;
                s.weather = Weather.snowfall;
                s.startDialogueNode = "FarmEvening";
                s.textAssets = program;
                s.soundbanksToLoad = new[] { Bank("Farm") };
            });
            ShoreNight = Story.Snap("Shore Night", s =>
            {
                s.explorationScene = "Shore";
                s.location = "Shore";
                s.playerCharacter = "Beth";
                s.timeOfDay = TimeOfDay.night;
                s.weather = Weather.dreamDarkness;
                s.startDialogueNode = "ShoreNight";
                s.snapshotGoto = ShoreGoto;
                s.mission = System.Array.Find(ExplorationBase.Missions, m => m.id == "Reach_Shore");
                s.textAssets = program;
                s.soundbanksToLoad = new[] { Bank("Shore") };
            });
            return new[] { Morning, Evening, ShoreNight };
        }

        /// <summary>The goose's place: in the yard on the morning (C3WakeDay8), by the farmhouse fire on the snowy night (C3NightDay8, the FarmEvening node's).</summary>
        public static TimeCapsuleManager.TimeCapsule[] TimeCapsules => new[]
        {
            Capsule("C3WakeDay8", "Farm Exterior", new Vector3(-4.5f, -1.5f)),
            Capsule("C3NightDay8", "Farmhouse", new Vector3(-4.5f, -2f)),
        };

        static TimeCapsuleManager.TimeCapsule Capsule(string link, string location, Vector3 goose) => new TimeCapsuleManager.TimeCapsule
        {
            link = link,
            objects = new[] { new TimeCapsuleManager.ObjectState { objectName = "Goose", location = location, position = goose } },
        };

        static SoundBankLoad Bank(string name) => new SoundBankLoad { bank = new AK.Wwise.Bank(name) };
    }
}
